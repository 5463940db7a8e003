// Part of the game server stand-in: reads the client's requests and writes the server's replies with
// the client's own message classes. A class that has its direction's method (Serialize, Deserialize)
// goes through it; the other direction, which the client never needs, goes field by field through
// MessageSerializer's primitives, in the order the class's one method touches its fields (read from
// its IL: the wire order, which is not always the declaration order), else in declaration order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Network.Messages;

namespace GameServer
{
    public static class Codec
    {
        static readonly Dictionary<MessageType, Type> s_Types = new Dictionary<MessageType, Type>();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static Codec()
        {
            foreach (Type type in typeof(BaseMessage).Assembly.GetTypes())
            {
                MessageType id;
                if (typeof(BaseMessage).IsAssignableFrom(type) && !type.IsAbstract && type.Namespace == "Network.Messages"
                    && Enum.TryParse("MSG_" + type.Name, out id))
                    s_Types[id] = type;
            }
        }

        /// <summary>The message class the client uses for this number, or null.</summary>
        public static Type TypeOf(MessageType id)
        {
            Type type;
            return s_Types.TryGetValue(id, out type) ? type : null;
        }

        /// <summary>A request body as the client wrote it, back into its class; null for an unknown number.</summary>
        public static BaseMessage Read(MessageType id, BinaryReader reader)
        {
            Type type = TypeOf(id);
            return type == null ? null : (BaseMessage)Read(type, reader);
        }

        /// <summary>A whole packet: 4-byte length (header included), 2-byte number, body.</summary>
        public static byte[] Pack(BaseMessage msg)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(0u);
            writer.Write((ushort)msg.GetId());
            Write(writer, msg, msg.GetType());
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write((uint)stream.Length);
            return stream.ToArray();
        }

        static bool Overrides(Type type, string method)
        {
            MethodInfo m = type.GetMethod(method, new[] { method == "Serialize" ? typeof(BinaryWriter) : typeof(BinaryReader) });
            return m != null && m.DeclaringType != typeof(SerializeAble) && m.DeclaringType != typeof(BaseMessage);
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (!s_Fields.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(SerializeAble) && t != typeof(object); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
                List<FieldInfo> order = Overrides(type, "Deserialize") ? Touched(type, "Deserialize", OpCodes.Stfld, list)
                    : Overrides(type, "Serialize") ? Touched(type, "Serialize", OpCodes.Ldfld, list) : list;
                s_Fields[type] = fields = order.ToArray();
            }
            return fields;
        }

        static readonly Dictionary<short, OpCode> s_OpCodes = new Dictionary<short, OpCode>();

        /// <summary>The fields of the list that the method stores (or loads), in the order it first does.</summary>
        static List<FieldInfo> Touched(Type type, string method, OpCode access, List<FieldInfo> fields)
        {
            if (s_OpCodes.Count == 0)
                foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    OpCode op = (OpCode)f.GetValue(null);
                    s_OpCodes[op.Value] = op;
                }
            MethodInfo m = type.GetMethod(method, new[] { method == "Serialize" ? typeof(BinaryWriter) : typeof(BinaryReader) });
            byte[] il = m.GetMethodBody().GetILAsByteArray();
            List<FieldInfo> order = new List<FieldInfo>();
            for (int i = 0; i < il.Length; )
            {
                short value = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
                OpCode op = s_OpCodes[value];
                i += op.Size;
                if (op == access)
                {
                    FieldInfo f = m.Module.ResolveField(BitConverter.ToInt32(il, i));
                    FieldInfo own = fields.Find(x => x.Name == f.Name && x.DeclaringType == f.DeclaringType);
                    if (own != null && !order.Contains(own)) order.Add(own);
                }
                i += Operand(op, il, i);
            }
            return order;
        }

        static int Operand(OpCode op, byte[] il, int at)
        {
            switch (op.OperandType)
            {
                case OperandType.InlineNone: return 0;
                case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: return 1;
                case OperandType.InlineVar: return 2;
                case OperandType.InlineI8: case OperandType.InlineR: return 8;
                case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, at);
                default: return 4;
            }
        }

        /// <summary>The element type of a List (or of a class derived from one), else null.</summary>
        static Type ItemType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static object Read(Type type, BinaryReader r)
        {
            if (type.IsEnum)
                return Enum.ToObject(type, Read(Enum.GetUnderlyingType(type), r));
            if (type == typeof(byte[]))
            {
                short count = MessageSerializer.Read_Int16(r);
                return count <= 0 ? null : r.ReadBytes(count);
            }
            Type item = ItemType(type);
            if (item != null)
            {
                short count = MessageSerializer.Read_Int16(r);
                if (count <= 0) return null;
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++) list.Add(Read(item, r));
                return list;
            }
            if (typeof(SerializeAble).IsAssignableFrom(type))
            {
                SerializeAble value = (SerializeAble)Activator.CreateInstance(type);
                if (Overrides(type, "Deserialize")) value.Deserialize(r);
                else foreach (FieldInfo f in Fields(type)) f.SetValue(value, Read(f.FieldType, r));
                return value;
            }
            MethodInfo read = typeof(MessageSerializer).GetMethod("Read_" + type.Name, new[] { typeof(BinaryReader) });
            if (read == null) throw new NotSupportedException("GameServer.Codec: no reader for " + type);
            return read.Invoke(null, new object[] { r });
        }

        static void Write(BinaryWriter w, object value, Type type)
        {
            if (type.IsEnum)
            {
                Type under = Enum.GetUnderlyingType(type);
                Write(w, Convert.ChangeType(value, under), under);
                return;
            }
            if (type == typeof(byte[]))
            {
                MessageSerializer.Write_Bytes(w, (byte[])value);
                return;
            }
            Type itemType = ItemType(type);
            if (itemType != null)
            {
                IList list = (IList)value;
                MessageSerializer.Write_Int16(w, (short)(list == null ? 0 : list.Count));
                if (list != null) foreach (object item in list) Write(w, item, itemType);
                return;
            }
            if (typeof(SerializeAble).IsAssignableFrom(type))
            {
                if (value == null) value = Activator.CreateInstance(type);
                if (Overrides(type, "Serialize")) ((SerializeAble)value).Serialize(w);
                else foreach (FieldInfo f in Fields(type)) Write(w, f.GetValue(value), f.FieldType);
                return;
            }
            MethodInfo write = typeof(MessageSerializer).GetMethod("Write_" + type.Name, new[] { typeof(BinaryWriter), type });
            if (write == null) throw new NotSupportedException("GameServer.Codec: no writer for " + type);
            write.Invoke(null, new object[] { w, value ?? (type == typeof(string) ? string.Empty : Activator.CreateInstance(type)) });
        }
    }
}
