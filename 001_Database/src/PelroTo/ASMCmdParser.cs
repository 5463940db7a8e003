using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 行为指令脚本解析：a script is one command a line ("opcode arg arg ..."), each made into an
    /// ActionCmd with its arguments written in the order its translator reads them:
    ///   simplemove x y resetflag         -> SimpleMove (Vector2, uint)
    ///   animeffect resetflag code skill effect -> AnimPlayWithEffect (uint, ulong, uint, string)
    /// Lines with an unknown opcode or bad arguments are skipped.
    /// </summary>
    public static class ASMCmdParser
    {
        static readonly char[] s_lineSeparators = { '\n', '\r', ';' };
        static readonly char[] s_argSeparators = { ' ', '\t' };

        public static void ParseFromString(List<ActionCmd> output, string source)
        {
            if (string.IsNullOrEmpty(source))
                return;
            foreach (string line in source.Split(s_lineSeparators, StringSplitOptions.RemoveEmptyEntries)) {
                string[] args = line.Trim().Split(s_argSeparators, 5, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length == 0)
                    continue;
                ActionCmd cmd = null;
                try {
                    cmd = Parse(args);
                } catch (FormatException) {
                } catch (OverflowException) {
                }
                if (cmd != null)
                    output.Add(cmd);
            }
        }

        private static ActionCmd Parse(string[] args)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            switch (args[0].ToLowerInvariant()) {
            case "simplemove":
                if (args.Length < 4)
                    return null;
                Vector2 target = new Vector2(float.Parse(args[1], culture), float.Parse(args[2], culture));
                uint resetflag = uint.Parse(args[3], culture);
                ActionCmd move = ActionCmd.New();
                move.SetId(ActionCmdId.SimpleMove);
                using (DataWriter writer = move.CreateWriter()) {
                    writer.Write(target);
                    writer.Write(resetflag);
                }
                return move;
            case "animeffect":
                if (args.Length < 5)
                    return null;
                uint flag = uint.Parse(args[1], culture);
                ulong code = ulong.Parse(args[2], culture);
                uint skillId = uint.Parse(args[3], culture);
                ActionCmd anim = ActionCmd.New();
                anim.SetId(ActionCmdId.AnimPlayWithEffect);
                using (DataWriter writer = anim.CreateWriter()) {
                    writer.Write(flag);
                    writer.Write(code);
                    writer.Write(skillId);
                    writer.Write(args[4]);
                }
                return anim;
            }
            return null;
        }
    }
}
