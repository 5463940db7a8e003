/*
 * Encodes and decodes the record types shared by network messages to and from binary streams, with
 * one group of four static methods per type. Read_X builds a new instance and lets its Deserialize
 * consume the bytes. ReadList_X reads a signed 16-bit count and then that many elements back to
 * back. Write_X and WriteList_X mirror them through each element's Serialize. The methods keep no
 * state of their own and the stream position carries everything, so a list must be read with the
 * same type, at the same place, as it was written, or every later field shifts.
 */
using System.Collections.Generic;
using System.IO;
using System;

namespace Network.Messages
{
    public partial class MessageSerializer
    {
                // 获得数据
        public static SkillInfo Read_SkillInfo(System.IO.BinaryReader s)
        {
            // Each call creates a new instance, so the result is never shared with an earlier
            // read. Whatever Deserialize returns is not used; only the advanced stream position
            // matters afterwards.
            SkillInfo _temp_skillinfo1404832984 = new SkillInfo();
            _temp_skillinfo1404832984.Deserialize(s);
            return _temp_skillinfo1404832984;
        }
        
        public static List<SkillInfo> ReadList_SkillInfo(System.IO.BinaryReader s)
        {
            // The count is a signed little-endian 16-bit value read directly from the
            // BinaryReader, so a list holds at most 32767 entries; a stream that ends here throws
            // EndOfStreamException.
            short _temp_n = s.ReadInt16();
            // Zero and negative counts both give null rather than an empty list: a count of 0 or
            // -3 returns null with no element bytes read, so callers must check the result for
            // null.
            if(_temp_n <= 0){
                return null;
            }
            // Capacity is preset to the count, for example 5 for five records, so the five Add
            // calls below never regrow the list.
            List<SkillInfo> value = new List<SkillInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_SkillInfo(s));
            }
            return value;
        }
        
        public static void Write_SkillInfo(System.IO.BinaryWriter s, SkillInfo value)
        {
            // There is no null check: a null value throws NullReferenceException before any byte
            // is written.
            value.Serialize(s);
        }
        
        public static void WriteList_SkillInfo(System.IO.BinaryWriter s, List<SkillInfo> value)
        {
            if(value != null)
            {
                // The count goes first, matching the single ReadInt16 that ReadList_SkillInfo
                // performs first. Three skills give count 3 followed by three Serialize outputs
                // with no separators.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // A null list is written as count 0, the same bytes as an empty list, and both
                // read back as null, so an empty list does not survive a round trip as empty.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static SkillSlotInfo Read_SkillSlotInfo(System.IO.BinaryReader s)
        {
            // A single record carries no count prefix; only the list methods write and expect one.
            SkillSlotInfo _temp_skillslotinfo553574577 = new SkillSlotInfo();
            _temp_skillslotinfo553574577.Deserialize(s);
            return _temp_skillslotinfo553574577;
        }
        
        public static List<SkillSlotInfo> ReadList_SkillSlotInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<SkillSlotInfo> value = new List<SkillSlotInfo>(_temp_n);
            // Elements sit back to back with no per-element length, so each Deserialize must
            // consume exactly what the matching Serialize produced, or every later slot starts at
            // the wrong byte.
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_SkillSlotInfo(s));
            }
            return value;
        }
        
        public static void Write_SkillSlotInfo(System.IO.BinaryWriter s, SkillSlotInfo value)
        {
            // Writes one slot with no prefix; the bytes are exactly what SkillSlotInfo.Serialize
            // emits.
            value.Serialize(s);
        }
        
        public static void WriteList_SkillSlotInfo(System.IO.BinaryWriter s, List<SkillSlotInfo> value)
        {
            if(value != null)
            {
                // Counts above 32767 wrap in the short cast: 40000 entries write -25536, which
                // ReadList_SkillSlotInfo reads as null, leaving the element bytes after it unread.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static OpenSlot Read_OpenSlot(System.IO.BinaryReader s)
        {
            // Reads one OpenSlot at the current position and leaves the reader just past it.
            OpenSlot _temp_openslot1941244974 = new OpenSlot();
            _temp_openslot1941244974.Deserialize(s);
            return _temp_openslot1941244974;
        }
        
        public static OpenSlot_List ReadList_OpenSlot(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // The collection here is OpenSlot_List, not List<OpenSlot>. It is built with the count
            // as its constructor argument and filled with Add, using the same count-then-elements
            // framing as the other types.
            OpenSlot_List value = new OpenSlot_List(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_OpenSlot(s));
            }
            return value;
        }
        
        public static void Write_OpenSlot(System.IO.BinaryWriter s, OpenSlot value)
        {
            value.Serialize(s);
        }
        
        public static void WriteList_OpenSlot(System.IO.BinaryWriter s, OpenSlot_List value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                // Elements go out by index from 0 upward, the same order in which
                // ReadList_OpenSlot appends them, so list order survives a round trip.
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // A null OpenSlot_List costs two bytes, like an empty one, and the reader turns it
                // into null.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static LifeSkillInfo Read_LifeSkillInfo(System.IO.BinaryReader s)
        {
            // Must remain the exact inverse of Write_LifeSkillInfo, since both depend on
            // LifeSkillInfo's own Deserialize and Serialize agreeing field by field.
            LifeSkillInfo _temp_lifeskillinfo1305236052 = new LifeSkillInfo();
            _temp_lifeskillinfo1305236052.Deserialize(s);
            return _temp_lifeskillinfo1305236052;
        }
        
        public static List<LifeSkillInfo> ReadList_LifeSkillInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<LifeSkillInfo> value = new List<LifeSkillInfo>(_temp_n);
            // If an element read throws, the exception leaves the loop and no partly filled list
            // is returned; the reader is left somewhere inside that element.
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_LifeSkillInfo(s));
            }
            return value;
        }
        
        public static void Write_LifeSkillInfo(System.IO.BinaryWriter s, LifeSkillInfo value)
        {
            // All encoding lives in LifeSkillInfo.Serialize. Changing the wire form means editing
            // Serialize and Deserialize together, not this wrapper.
            value.Serialize(s);
        }
        
        public static void WriteList_LifeSkillInfo(System.IO.BinaryWriter s, List<LifeSkillInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // The loop calls Serialize directly instead of Write_LifeSkillInfo; the bytes
                    // match because Write_LifeSkillInfo only forwards to Serialize.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static lifeSkillCanUseCount Read_lifeSkillCanUseCount(System.IO.BinaryReader s)
        {
            // Reads one record and leaves the reader positioned for the next field of the
            // enclosing message.
            lifeSkillCanUseCount _temp_lifeskillcanusecount1873282058 = new lifeSkillCanUseCount();
            _temp_lifeskillcanusecount1873282058.Deserialize(s);
            return _temp_lifeskillcanusecount1873282058;
        }
        
        public static List<lifeSkillCanUseCount> ReadList_lifeSkillCanUseCount(System.IO.BinaryReader s)
        {
            // For a count of 2, the reader consumes the two count bytes first and then two full
            // records, in that order.
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<lifeSkillCanUseCount> value = new List<lifeSkillCanUseCount>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_lifeSkillCanUseCount(s));
            }
            return value;
        }
        
        public static void Write_lifeSkillCanUseCount(System.IO.BinaryWriter s, lifeSkillCanUseCount value)
        {
            // Writes one record with no count, so it pairs with Read_lifeSkillCanUseCount, not
            // with the list reader.
            value.Serialize(s);
        }
        
        public static void WriteList_lifeSkillCanUseCount(System.IO.BinaryWriter s, List<lifeSkillCanUseCount> value)
        {
            if(value != null)
            {
                // A null element throws NullReferenceException at its Serialize call after the
                // count and earlier elements are already in the writer, so the output is left
                // partial.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static itemInfo Read_itemInfo(System.IO.BinaryReader s)
        {
            // Two reads of identical bytes give two distinct itemInfo objects.
            itemInfo _temp_iteminfo1895781336 = new itemInfo();
            _temp_iteminfo1895781336.Deserialize(s);
            return _temp_iteminfo1895781336;
        }
        
        public static List<itemInfo> ReadList_itemInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // The count is at least 1 here, because the guard above has returned for 0 and below.
            List<itemInfo> value = new List<itemInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_itemInfo(s));
            }
            return value;
        }
        
        public static void Write_itemInfo(System.IO.BinaryWriter s, itemInfo value)
        {
            // Adds nothing of its own, so the written size is exactly what itemInfo.Serialize
            // emits.
            value.Serialize(s);
        }
        
        public static void WriteList_itemInfo(System.IO.BinaryWriter s, List<itemInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Writing 0 keeps the reader aligned: a missing list still occupies two bytes, so
                // the fields after it start where the reader expects.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TalentInfo Read_TalentInfo(System.IO.BinaryReader s)
        {
            // Adding a field to TalentInfo.Serialize without also reading it in Deserialize shifts
            // every read that follows in the same message.
            TalentInfo _temp_talentinfo1090499691 = new TalentInfo();
            _temp_talentinfo1090499691.Deserialize(s);
            return _temp_talentinfo1090499691;
        }
        
        public static List<TalentInfo> ReadList_TalentInfo(System.IO.BinaryReader s)
        {
            // ReadInt16 is called on the BinaryReader directly, so the count is read little-endian
            // whatever the platform.
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<TalentInfo> value = new List<TalentInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TalentInfo(s));
            }
            return value;
        }
        
        public static void Write_TalentInfo(System.IO.BinaryWriter s, TalentInfo value)
        {
            value.Serialize(s);
        }
        
        public static void WriteList_TalentInfo(System.IO.BinaryWriter s, List<TalentInfo> value)
        {
            if(value != null)
            {
                // Two talents produce a count of 2 followed by both records in list order.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static taskInfo Read_taskInfo(System.IO.BinaryReader s)
        {
            // Returns as soon as taskInfo.Deserialize returns, with no check that the record was
            // fully read; only the stream position marks progress.
            taskInfo _temp_taskinfo302828224 = new taskInfo();
            _temp_taskinfo302828224.Deserialize(s);
            return _temp_taskinfo302828224;
        }
        
        public static List<taskInfo> ReadList_taskInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            // Returning before allocation means a zero count creates no list, and the caller
            // receives null.
            if(_temp_n <= 0){
                return null;
            }
            List<taskInfo> value = new List<taskInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_taskInfo(s));
            }
            return value;
        }
        
        public static void Write_taskInfo(System.IO.BinaryWriter s, taskInfo value)
        {
            // Serializes exactly one task; use WriteList_taskInfo where the reader expects a
            // count.
            value.Serialize(s);
        }
        
        public static void WriteList_taskInfo(System.IO.BinaryWriter s, List<taskInfo> value)
        {
            if(value != null)
            {
                // Write_Int16 is this class's own helper, so the count prefix for every list type
                // is produced by the same code.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static LoopTaskState Read_LoopTaskState(System.IO.BinaryReader s)
        {
            // Reads one state record and returns it; the caller decides where it is stored.
            LoopTaskState _temp_looptaskstate918869243 = new LoopTaskState();
            _temp_looptaskstate918869243.Deserialize(s);
            return _temp_looptaskstate918869243;
        }
        
        public static List<LoopTaskState> ReadList_LoopTaskState(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<LoopTaskState> value = new List<LoopTaskState>(_temp_n);
            // Elements are appended in stream order, so index 0 of the result is the first record
            // after the count.
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_LoopTaskState(s));
            }
            return value;
        }
        
        public static void Write_LoopTaskState(System.IO.BinaryWriter s, LoopTaskState value)
        {
            // The state is written as-is, with no prefix and no validation of its contents.
            value.Serialize(s);
        }
        
        public static void WriteList_LoopTaskState(System.IO.BinaryWriter s, List<LoopTaskState> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // A null list and an empty list produce the same two bytes, so the reader cannot
                // tell them apart.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static acceptedAimTask Read_acceptedAimTask(System.IO.BinaryReader s)
        {
            // Reads one record at the current position and advances past it.
            acceptedAimTask _temp_acceptedaimtask1908000130 = new acceptedAimTask();
            _temp_acceptedaimtask1908000130.Deserialize(s);
            return _temp_acceptedaimtask1908000130;
        }
        
        public static List<acceptedAimTask> ReadList_acceptedAimTask(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            // A negative count such as -1 is handled like 0: null is returned and no element bytes
            // are consumed.
            if(_temp_n <= 0){
                return null;
            }
            List<acceptedAimTask> value = new List<acceptedAimTask>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_acceptedAimTask(s));
            }
            return value;
        }
        
        public static void Write_acceptedAimTask(System.IO.BinaryWriter s, acceptedAimTask value)
        {
            // Forwards to Serialize; a null value throws before anything is written.
            value.Serialize(s);
        }
        
        public static void WriteList_acceptedAimTask(System.IO.BinaryWriter s, List<acceptedAimTask> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // Each element is written at the position where the previous one ended, with
                    // nothing between them.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static acceptedBaseTask Read_acceptedBaseTask(System.IO.BinaryReader s)
        {
            // Each element is decoded by its own type's Deserialize, so this reader must not be
            // swapped with Read_acceptedAimTask for the same bytes.
            acceptedBaseTask _temp_acceptedbasetask1989497458 = new acceptedBaseTask();
            _temp_acceptedbasetask1989497458.Deserialize(s);
            return _temp_acceptedbasetask1989497458;
        }
        
        public static List<acceptedBaseTask> ReadList_acceptedBaseTask(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // With a count of 4, the list starts with capacity 4 and ends with exactly four
            // entries, unless an element read throws first.
            List<acceptedBaseTask> value = new List<acceptedBaseTask>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_acceptedBaseTask(s));
            }
            return value;
        }
        
        public static void Write_acceptedBaseTask(System.IO.BinaryWriter s, acceptedBaseTask value)
        {
            value.Serialize(s);
        }
        
        public static void WriteList_acceptedBaseTask(System.IO.BinaryWriter s, List<acceptedBaseTask> value)
        {
            if(value != null)
            {
                // value.Count is taken once for the prefix before the loop, so the list must not
                // change while it is being written, or the prefix and the element count differ.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static SubmittedTaskInfo Read_SubmittedTaskInfo(System.IO.BinaryReader s)
        {
            // One submitted-task record per call, with no length prefix.
            SubmittedTaskInfo _temp_submittedtaskinfo181105607 = new SubmittedTaskInfo();
            _temp_submittedtaskinfo181105607.Deserialize(s);
            return _temp_submittedtaskinfo181105607;
        }
        
        public static List<SubmittedTaskInfo> ReadList_SubmittedTaskInfo(System.IO.BinaryReader s)
        {
            // Each list call consumes its own count, so two lists written one after another are
            // read back by two calls in the same order.
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<SubmittedTaskInfo> value = new List<SubmittedTaskInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_SubmittedTaskInfo(s));
            }
            return value;
        }
        
        public static void Write_SubmittedTaskInfo(System.IO.BinaryWriter s, SubmittedTaskInfo value)
        {
            // Wraps Serialize so every type has the same Read_/Write_ pair.
            value.Serialize(s);
        }
        
        public static void WriteList_SubmittedTaskInfo(System.IO.BinaryWriter s, List<SubmittedTaskInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Null becomes count 0 and reads back as null.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TeamMemberLocation Read_TeamMemberLocation(System.IO.BinaryReader s)
        {
            // Reads one location record and leaves the reader just past its last byte.
            TeamMemberLocation _temp_teammemberlocation1918930685 = new TeamMemberLocation();
            _temp_teammemberlocation1918930685.Deserialize(s);
            return _temp_teammemberlocation1918930685;
        }
        
        public static List<TeamMemberLocation> ReadList_TeamMemberLocation(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // Capacity equals the count, which the guard above has limited to 1 through 32767.
            List<TeamMemberLocation> value = new List<TeamMemberLocation>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TeamMemberLocation(s));
            }
            return value;
        }
        
        public static void Write_TeamMemberLocation(System.IO.BinaryWriter s, TeamMemberLocation value)
        {
            // Writes one record with no prefix.
            value.Serialize(s);
        }
        
        public static void WriteList_TeamMemberLocation(System.IO.BinaryWriter s, List<TeamMemberLocation> value)
        {
            if(value != null)
            {
                // The cast to short is safe for up to 32767 entries; larger counts wrap negative
                // and the reader returns null.
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TeamMemberInfoEx Read_TeamMemberInfoEx(System.IO.BinaryReader s)
        {
            // A new TeamMemberInfoEx is created for every element, never reused.
            TeamMemberInfoEx _temp_teammemberinfoex1972532117 = new TeamMemberInfoEx();
            _temp_teammemberinfoex1972532117.Deserialize(s);
            return _temp_teammemberinfoex1972532117;
        }
        
        public static List<TeamMemberInfoEx> ReadList_TeamMemberInfoEx(System.IO.BinaryReader s)
        {
            // The count is read before any element; if the stream is shorter than two bytes,
            // ReadInt16 throws and nothing is returned.
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<TeamMemberInfoEx> value = new List<TeamMemberInfoEx>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TeamMemberInfoEx(s));
            }
            return value;
        }
        
        public static void Write_TeamMemberInfoEx(System.IO.BinaryWriter s, TeamMemberInfoEx value)
        {
            // Forwards to TeamMemberInfoEx.Serialize with no framing.
            value.Serialize(s);
        }
        
        public static void WriteList_TeamMemberInfoEx(System.IO.BinaryWriter s, List<TeamMemberInfoEx> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // Elements are written in index order, matching the order
                    // ReadList_TeamMemberInfoEx adds them.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TeamMemberInfo Read_TeamMemberInfo(System.IO.BinaryReader s)
        {
            // Decoded by TeamMemberInfo, a type separate from TeamMemberInfoEx, so the two list
            // readers are not interchangeable.
            TeamMemberInfo _temp_teammemberinfo1310409744 = new TeamMemberInfo();
            _temp_teammemberinfo1310409744.Deserialize(s);
            return _temp_teammemberinfo1310409744;
        }
        
        public static List<TeamMemberInfo> ReadList_TeamMemberInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                // An empty member list comes back as null, not as a list with Count 0.
                return null;
            }
            List<TeamMemberInfo> value = new List<TeamMemberInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TeamMemberInfo(s));
            }
            return value;
        }
        
        public static void Write_TeamMemberInfo(System.IO.BinaryWriter s, TeamMemberInfo value)
        {
            // One member record, written with no count.
            value.Serialize(s);
        }
        
        public static void WriteList_TeamMemberInfo(System.IO.BinaryWriter s, List<TeamMemberInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Null writes 0 so that later fields keep their offsets.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TeamBaseInfo Read_TeamBaseInfo(System.IO.BinaryReader s)
        {
            // Reads one team base record at the current position.
            TeamBaseInfo _temp_teambaseinfo1641520909 = new TeamBaseInfo();
            _temp_teambaseinfo1641520909.Deserialize(s);
            return _temp_teambaseinfo1641520909;
        }
        
        public static List<TeamBaseInfo> ReadList_TeamBaseInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // For one team the list has capacity 1 and holds one element.
            List<TeamBaseInfo> value = new List<TeamBaseInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TeamBaseInfo(s));
            }
            return value;
        }
        
        public static void Write_TeamBaseInfo(System.IO.BinaryWriter s, TeamBaseInfo value)
        {
            // Writes one record with no prefix.
            value.Serialize(s);
        }
        
        public static void WriteList_TeamBaseInfo(System.IO.BinaryWriter s, List<TeamBaseInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // No per-element length is written, so the reader relies on each record
                    // decoding to exactly its written size.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TeamMemberSnapshot Read_TeamMemberSnapshot(System.IO.BinaryReader s)
        {
            // One snapshot per call; the reader moves past it.
            TeamMemberSnapshot _temp_teammembersnapshot1292416067 = new TeamMemberSnapshot();
            _temp_teammembersnapshot1292416067.Deserialize(s);
            return _temp_teammembersnapshot1292416067;
        }
        
        public static List<TeamMemberSnapshot> ReadList_TeamMemberSnapshot(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<TeamMemberSnapshot> value = new List<TeamMemberSnapshot>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TeamMemberSnapshot(s));
            }
            // The list is returned only after every element has been read successfully.
            return value;
        }
        
        public static void Write_TeamMemberSnapshot(System.IO.BinaryWriter s, TeamMemberSnapshot value)
        {
            // Writes one snapshot with no prefix.
            value.Serialize(s);
        }
        
        public static void WriteList_TeamMemberSnapshot(System.IO.BinaryWriter s, List<TeamMemberSnapshot> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Two zero bytes mark an absent or empty snapshot list.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static TeamSnapshot Read_TeamSnapshot(System.IO.BinaryReader s)
        {
            // Creates the object and fills it from the stream in a single step.
            TeamSnapshot _temp_teamsnapshot1724878172 = new TeamSnapshot();
            _temp_teamsnapshot1724878172.Deserialize(s);
            return _temp_teamsnapshot1724878172;
        }
        
        public static List<TeamSnapshot> ReadList_TeamSnapshot(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                // Zero or negative counts return null before any allocation.
                return null;
            }
            List<TeamSnapshot> value = new List<TeamSnapshot>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_TeamSnapshot(s));
            }
            return value;
        }
        
        public static void Write_TeamSnapshot(System.IO.BinaryWriter s, TeamSnapshot value)
        {
            // Writes one team snapshot with no framing.
            value.Serialize(s);
        }
        
        public static void WriteList_TeamSnapshot(System.IO.BinaryWriter s, List<TeamSnapshot> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // Elements follow the count directly, with no separator.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static OnlineMemberSnapshot Read_OnlineMemberSnapshot(System.IO.BinaryReader s)
        {
            // Reads one online member snapshot.
            OnlineMemberSnapshot _temp_onlinemembersnapshot695566717 = new OnlineMemberSnapshot();
            _temp_onlinemembersnapshot695566717.Deserialize(s);
            return _temp_onlinemembersnapshot695566717;
        }
        
        public static List<OnlineMemberSnapshot> ReadList_OnlineMemberSnapshot(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<OnlineMemberSnapshot> value = new List<OnlineMemberSnapshot>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                // Records are read strictly in sequence; there is no way to skip one without
                // decoding it.
                value.Add( Read_OnlineMemberSnapshot(s));
            }
            return value;
        }
        
        public static void Write_OnlineMemberSnapshot(System.IO.BinaryWriter s, OnlineMemberSnapshot value)
        {
            // Forwards to Serialize; a null value throws NullReferenceException.
            value.Serialize(s);
        }
        
        public static void WriteList_OnlineMemberSnapshot(System.IO.BinaryWriter s, List<OnlineMemberSnapshot> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Null becomes count 0.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static NearTeamInfo Read_NearTeamInfo(System.IO.BinaryReader s)
        {
            // Reads one nearby-team record.
            NearTeamInfo _temp_nearteaminfo1989343130 = new NearTeamInfo();
            _temp_nearteaminfo1989343130.Deserialize(s);
            return _temp_nearteaminfo1989343130;
        }
        
        public static List<NearTeamInfo> ReadList_NearTeamInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                // Callers get null for zero teams and must handle it before iterating.
                return null;
            }
            List<NearTeamInfo> value = new List<NearTeamInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_NearTeamInfo(s));
            }
            return value;
        }
        
        public static void Write_NearTeamInfo(System.IO.BinaryWriter s, NearTeamInfo value)
        {
            // Writes one record with no count.
            value.Serialize(s);
        }
        
        public static void WriteList_NearTeamInfo(System.IO.BinaryWriter s, List<NearTeamInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // An absent list is still written as a two-byte zero count, keeping the reader
                // aligned.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static FightingCapacityInfo Read_FightingCapacityInfo(System.IO.BinaryReader s)
        {
            // Reads one record and returns it.
            FightingCapacityInfo _temp_fightingcapacityinfo2111254615 = new FightingCapacityInfo();
            _temp_fightingcapacityinfo2111254615.Deserialize(s);
            return _temp_fightingcapacityinfo2111254615;
        }
        
        public static List<FightingCapacityInfo> ReadList_FightingCapacityInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                // A count such as -2 returns null immediately.
                return null;
            }
            List<FightingCapacityInfo> value = new List<FightingCapacityInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_FightingCapacityInfo(s));
            }
            return value;
        }
        
        public static void Write_FightingCapacityInfo(System.IO.BinaryWriter s, FightingCapacityInfo value)
        {
            // Writes one record with no prefix.
            value.Serialize(s);
        }
        
        public static void WriteList_FightingCapacityInfo(System.IO.BinaryWriter s, List<FightingCapacityInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // Each record is written straight after the previous one.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static NotTeamMemberInfo Read_NotTeamMemberInfo(System.IO.BinaryReader s)
        {
            // Reads one record of this type.
            NotTeamMemberInfo _temp_notteammemberinfo1100716297 = new NotTeamMemberInfo();
            _temp_notteammemberinfo1100716297.Deserialize(s);
            return _temp_notteammemberinfo1100716297;
        }
        
        public static List<NotTeamMemberInfo> ReadList_NotTeamMemberInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<NotTeamMemberInfo> value = new List<NotTeamMemberInfo>(_temp_n);
            // Elements are added in stream order.
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_NotTeamMemberInfo(s));
            }
            return value;
        }
        
        public static void Write_NotTeamMemberInfo(System.IO.BinaryWriter s, NotTeamMemberInfo value)
        {
            // Forwards to Serialize.
            value.Serialize(s);
        }
        
        public static void WriteList_NotTeamMemberInfo(System.IO.BinaryWriter s, List<NotTeamMemberInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Null writes 0 and reads back as null.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static ReferenceItem Read_ReferenceItem(System.IO.BinaryReader s)
        {
            // Reads one reference record.
            ReferenceItem _temp_referenceitem1197536855 = new ReferenceItem();
            _temp_referenceitem1197536855.Deserialize(s);
            return _temp_referenceitem1197536855;
        }
        
        public static List<ReferenceItem> ReadList_ReferenceItem(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            List<ReferenceItem> value = new List<ReferenceItem>(_temp_n);
            // Capacity is preset to the count, so the list does not grow while it is being filled.
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_ReferenceItem(s));
            }
            return value;
        }
        
        public static void Write_ReferenceItem(System.IO.BinaryWriter s, ReferenceItem value)
        {
            // Writes one record with no prefix.
            value.Serialize(s);
        }
        
        public static void WriteList_ReferenceItem(System.IO.BinaryWriter s, List<ReferenceItem> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // A null entry throws NullReferenceException partway through, after earlier
                    // bytes have been written.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static DealRecord Read_DealRecord(System.IO.BinaryReader s)
        {
            // Reads one record at the current position.
            DealRecord _temp_dealrecord1468083281 = new DealRecord();
            _temp_dealrecord1468083281.Deserialize(s);
            return _temp_dealrecord1468083281;
        }
        
        public static List<DealRecord> ReadList_DealRecord(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                // An empty record list decodes as null.
                return null;
            }
            List<DealRecord> value = new List<DealRecord>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_DealRecord(s));
            }
            return value;
        }
        
        public static void Write_DealRecord(System.IO.BinaryWriter s, DealRecord value)
        {
            // One record, written with no framing.
            value.Serialize(s);
        }
        
        public static void WriteList_DealRecord(System.IO.BinaryWriter s, List<DealRecord> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // Null writes a count of 0.
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static QueryTradeList Read_QueryTradeList(System.IO.BinaryReader s)
        {
            // Reads one record of type QueryTradeList; each element of a list of them is decoded
            // the same way.
            QueryTradeList _temp_querytradelist1000067966 = new QueryTradeList();
            _temp_querytradelist1000067966.Deserialize(s);
            return _temp_querytradelist1000067966;
        }
        
        public static List<QueryTradeList> ReadList_QueryTradeList(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // The result is List<QueryTradeList>, with capacity equal to the count.
            List<QueryTradeList> value = new List<QueryTradeList>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_QueryTradeList(s));
            }
            return value;
        }
        
        public static void Write_QueryTradeList(System.IO.BinaryWriter s, QueryTradeList value)
        {
            // Writes one record with no count.
            value.Serialize(s);
        }
        
        public static void WriteList_QueryTradeList(System.IO.BinaryWriter s, List<QueryTradeList> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    // Records follow the count in index order.
                    value[n].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

            // 获得数据
        public static WakeInfo Read_WakeInfo(System.IO.BinaryReader s)
        {
            // Reads one record; the reader ends up immediately after it.
            WakeInfo _temp_wakeinfo1681697279 = new WakeInfo();
            _temp_wakeinfo1681697279.Deserialize(s);
            return _temp_wakeinfo1681697279;
        }
        
        public static List<WakeInfo> ReadList_WakeInfo(System.IO.BinaryReader s)
        {
            short _temp_n = s.ReadInt16();
            if(_temp_n <= 0){
                return null;
            }
            // With a count of 3, three records are read and appended in order.
            List<WakeInfo> value = new List<WakeInfo>(_temp_n);
            for(int n=0;n<_temp_n;n++){
                value.Add( Read_WakeInfo(s));
            }
            return value;
        }
        
        public static void Write_WakeInfo(System.IO.BinaryWriter s, WakeInfo value)
        {
            // Forwards to WakeInfo.Serialize.
            value.Serialize(s);
        }
        
        public static void WriteList_WakeInfo(System.IO.BinaryWriter s, List<WakeInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int n=0; n<value.Count; n++)
                {
                    value[n].Serialize(s);
                }
            }
            else
            {
                // An absent list becomes count 0, the same encoding as an empty one.
                Write_Int16(s, 0);
            }
        }





        // temp buffer
        private static byte[] ___string_temp_buffer = new byte[512];
        /// <summary>
        /// This static 128-byte array, like the 512-byte one above it, is allocated once when the
        /// class initialises and is shared by every use of the class rather than created per call.
        /// </summary>
        private static byte[] ___binary_temp_buffer = new byte[128];

    } //class MessageSerializer
} //namespace Network.Messages
