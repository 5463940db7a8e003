/*
 * Converts a set of game message record types to and from a binary stream. Each type gets four
 * helpers: a single-value reader, a list reader, a single-value writer and a list writer.
 * Single-value writers call the record's own Serialize; single-value readers build a fresh
 * instance and call its Deserialize, so the record decides its own byte layout. List helpers frame
 * the records with a signed 16-bit count followed by the records back to back, so bytes must be
 * read in exactly the order they were written. A null list and an empty list are both written as
 * count 0, and the list readers return null for any count of zero or less instead of an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    //serializer
    public partial class MessageSerializer
    {
        /// <summary>
        /// Reads a count-prefixed run of DialReward records. It returns null, not an empty list,
        /// when the prefix is zero or negative, so callers must null-check the result before
        /// iterating.
        /// </summary>
        public static List<DialReward> ReadList_DialReward(BinaryReader s)
        {
            // BinaryReader reads the prefix as two little-endian bytes, so size ranges from -32768
            // to 32767; the bytes 03 00 give a size of 3.
            short size = s.ReadInt16();
            // A zero or negative prefix ends the read here with only the two prefix bytes
            // consumed, leaving the stream positioned at whatever follows the list.
            if(size <= 0)
                return null;

            // Capacity is preset to the count, at most 32767, so appending the elements never
            // regrows the backing array.
            List<DialReward> list = new List<DialReward>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Elements are read one after another in stream order; with size 3, elements 0, 1
                // and 2 are read back to back and appended in that order.
                list.Add(Read_DialReward(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one DialReward by letting the record emit its own fields. No count or marker
        /// precedes it, so the reading side must already know that a record comes next.
        /// </summary>
        public static void Write_DialReward(BinaryWriter s, DialReward value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the list as a 16-bit count followed by each element's own bytes, the layout that
        /// ReadList_DialReward expects.
        /// </summary>
        public static void WriteList_DialReward(BinaryWriter s, List<DialReward> value)
        {
            // A null list takes the else branch and is written as count 0, which the reader turns
            // back into null.
            if(value != null)
            {
                // The count is cast to short. Under C#'s default unchecked conversion a count of
                // 40000 keeps its low 16 bits and becomes -25536, which the reader treats as
                // empty, so lists must stay at 32767 elements or fewer to round-trip.
                Write_Int16(s, (short)value.Count);
                // Elements are written in index order, the same order the reader appends them in,
                // so list order survives the round trip.
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                // Goes through Write_Int16 like the non-null branch, so the reader's ReadInt16
                // finds the same two-byte prefix either way.
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Builds a new SelfDialInfo with its parameterless constructor and lets Deserialize fill
        /// it from the current stream position. The result is always a new object and never null.
        /// </summary>
        public static SelfDialInfo Read_SelfDialInfo(BinaryReader s)
        {
            SelfDialInfo value = new SelfDialInfo();
            // Deserialize must consume exactly the bytes that Serialize wrote for this record;
            // otherwise every later read in the same message starts at the wrong offset.
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Uses the same framing as ReadList_DialReward: a count prefix, then the records. A list
        /// that was written empty comes back as null here.
        /// </summary>
        public static List<SelfDialInfo> ReadList_SelfDialInfo(BinaryReader s)
        {
            // This read always happens, so even an empty list costs two bytes in the stream.
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<SelfDialInfo> list = new List<SelfDialInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Each call advances the reader past one whole record before the next iteration
                // starts.
                list.Add(Read_SelfDialInfo(s));
            }

            return list;
        }

        /// <summary>
        /// A single SelfDialInfo is written with no framing, so it can only be read back by
        /// Read_SelfDialInfo at the same position.
        /// </summary>
        public static void Write_SelfDialInfo(BinaryWriter s, SelfDialInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the count, then each record in index order; null and empty lists produce the same
        /// two bytes.
        /// </summary>
        public static void WriteList_SelfDialInfo(BinaryWriter s, List<SelfDialInfo> value)
        {
            if(value != null)
            {
                // A list of 2 writes the prefix bytes 02 00, followed by the two records' own
                // bytes.
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    // Each element's Serialize writes straight after the previous one, with no
                    // separators between records.
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Creates a CompanionMember and fills it from the stream. Callers chain these reads, so
        /// the record layout decides where the next field begins.
        /// </summary>
        public static CompanionMember Read_CompanionMember(BinaryReader s)
        {
            CompanionMember value = new CompanionMember();
            // Everything about the field order of a CompanionMember lives in its Deserialize; this
            // helper adds no bytes of its own.
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a count-prefixed CompanionMember list. A prefix of 0 yields null, while a prefix
        /// of 4 yields a list of 4 new records.
        /// </summary>
        public static List<CompanionMember> ReadList_CompanionMember(BinaryReader s)
        {
            short size = s.ReadInt16();
            // Both zero and negative counts land here, so after a read the caller cannot tell an
            // empty list from an absent one.
            if(size <= 0)
                return null;

            List<CompanionMember> list = new List<CompanionMember>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Records are appended in stream order, matching the writer's index order.
                list.Add(Read_CompanionMember(s));
            }

            return list;
        }

        /// <summary>
        /// Delegates entirely to the record's Serialize, which must write the fields in the order
        /// its Deserialize reads them.
        /// </summary>
        public static void Write_CompanionMember(BinaryWriter s, CompanionMember value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Mirror of ReadList_CompanionMember: the count, then the records, or count 0 for a null
        /// list.
        /// </summary>
        public static void WriteList_CompanionMember(BinaryWriter s, List<CompanionMember> value)
        {
            if(value != null)
            {
                // The count is truncated to 16 bits, so the list must hold 32767 members or fewer
                // for the reader to see the same size.
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                // A null list becomes count 0, and the reader will return null, so null survives
                // the round trip while an empty list does not.
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one BossRankInfo record; the returned instance is never shared with a previous
        /// read.
        /// </summary>
        public static BossRankInfo Read_BossRankInfo(BinaryReader s)
        {
            BossRankInfo value = new BossRankInfo();
            // A fresh object is filled every time, so state from earlier reads cannot leak into
            // this one.
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Returns null for a prefix of zero or less. Otherwise the result holds exactly size
        /// entries, each read by Read_BossRankInfo.
        /// </summary>
        public static List<BossRankInfo> ReadList_BossRankInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<BossRankInfo> list = new List<BossRankInfo>((int)size);
            // The loop bound comes from the stream, so a size of 5 reads five consecutive
            // BossRankInfo records before returning.
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_BossRankInfo(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one record's fields via its own Serialize, with no prefix.
        /// </summary>
        public static void Write_BossRankInfo(BinaryWriter s, BossRankInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Count prefix followed by records in index order; a null list writes only the prefix 0.
        /// </summary>
        public static void WriteList_BossRankInfo(BinaryWriter s, List<BossRankInfo> value)
        {
            if(value != null)
            {
                // Because ReadList_BossRankInfo reads the prefix with ReadInt16, this count must
                // be written as exactly two bytes.
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one towerInfo by constructing it and calling Deserialize; the type's lowercase
        /// name is used as it stands.
        /// </summary>
        public static towerInfo Read_towerInfo(BinaryReader s)
        {
            towerInfo value = new towerInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Same list framing as the other readers: a short count, then that many towerInfo records;
        /// a count of zero or less gives null.
        /// </summary>
        public static List<towerInfo> ReadList_towerInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            // The size is widened to int only for the capacity argument; the count itself never
            // exceeds 32767.
            List<towerInfo> list = new List<towerInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_towerInfo(s));
            }

            return list;
        }

        /// <summary>
        /// No framing is added around a single towerInfo; its byte length is whatever its Serialize
        /// writes.
        /// </summary>
        public static void Write_towerInfo(BinaryWriter s, towerInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the towerInfo list with a 16-bit count; for example, a list of 3 writes 03 00 and
        /// then three records.
        /// </summary>
        public static void WriteList_towerInfo(BinaryWriter s, List<towerInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    // Writing in index order keeps the element order that ReadList_towerInfo
                    // rebuilds.
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one chapterInfo record from the current position, advancing the reader by the
        /// record's full length.
        /// </summary>
        public static chapterInfo Read_chapterInfo(BinaryReader s)
        {
            chapterInfo value = new chapterInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a count-prefixed chapterInfo list. Callers must handle a null return for empty
        /// input.
        /// </summary>
        public static List<chapterInfo> ReadList_chapterInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<chapterInfo> list = new List<chapterInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                // The records are consumed sequentially; the stream position after the loop is
                // just past the last record.
                list.Add(Read_chapterInfo(s));
            }

            return list;
        }

        /// <summary>
        /// Serializes a single chapterInfo with no count in front.
        /// </summary>
        public static void Write_chapterInfo(BinaryWriter s, chapterInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// A null list and an empty list both produce the two bytes 00 00.
        /// </summary>
        public static void WriteList_chapterInfo(BinaryWriter s, List<chapterInfo> value)
        {
            if(value != null)
            {
                // The cast keeps only the low 16 bits, so the count must stay within short range
                // for the list to read back intact.
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one DateMonsterPos by constructing a new instance and letting Deserialize fill it.
        /// </summary>
        public static DateMonsterPos Read_DateMonsterPos(BinaryReader s)
        {
            DateMonsterPos value = new DateMonsterPos();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Returns a new list of DateMonsterPos read in stream order, or null when the count prefix
        /// is zero or negative.
        /// </summary>
        public static List<DateMonsterPos> ReadList_DateMonsterPos(BinaryReader s)
        {
            short size = s.ReadInt16();
            // A negative prefix, which a writer produces only through a wrapped count, is handled
            // exactly like zero.
            if(size <= 0)
                return null;

            List<DateMonsterPos> list = new List<DateMonsterPos>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Each element goes through Read_DateMonsterPos, so both single and list reads
                // share one decoding path.
                list.Add(Read_DateMonsterPos(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one DateMonsterPos through its own Serialize.
        /// </summary>
        public static void Write_DateMonsterPos(BinaryWriter s, DateMonsterPos value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Emits a count and the records; this layout must stay in step with
        /// ReadList_DateMonsterPos.
        /// </summary>
        public static void WriteList_DateMonsterPos(BinaryWriter s, List<DateMonsterPos> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    // Elements are written back to back, so the reader relies on each record's
                    // Deserialize to find where the next one starts.
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one FashionInfo; the object returned is always newly created.
        /// </summary>
        public static FashionInfo Read_FashionInfo(BinaryReader s)
        {
            FashionInfo value = new FashionInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads the FashionInfo list; a zero prefix gives null, and a prefix of 2 gives a
        /// two-element list.
        /// </summary>
        public static List<FashionInfo> ReadList_FashionInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<FashionInfo> list = new List<FashionInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Reads proceed in stream order, and each one moves the reader forward by one
                // record.
                list.Add(Read_FashionInfo(s));
            }

            return list;
        }

        /// <summary>
        /// Single FashionInfo writes carry no length, so the reader depends on the record's own
        /// layout.
        /// </summary>
        public static void Write_FashionInfo(BinaryWriter s, FashionInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the 16-bit count followed by every FashionInfo in index order, or count 0 for
        /// null.
        /// </summary>
        public static void WriteList_FashionInfo(BinaryWriter s, List<FashionInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one Conditions record by constructing it and calling its Deserialize.
        /// </summary>
        public static Conditions Read_Conditions(BinaryReader s)
        {
            Conditions value = new Conditions();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Count-prefixed Conditions list reader; an empty or absent list reads back as null.
        /// </summary>
        public static List<Conditions> ReadList_Conditions(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<Conditions> list = new List<Conditions>((int)size);
            for(int i=0; i<size; ++i)
            {
                // The loop runs exactly size times, so the records consumed match the count
                // written by WriteList_Conditions.
                list.Add(Read_Conditions(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one Conditions record with no framing of its own.
        /// </summary>
        public static void Write_Conditions(BinaryWriter s, Conditions value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the Conditions list with the same framing the other list writers use.
        /// </summary>
        public static void WriteList_Conditions(BinaryWriter s, List<Conditions> value)
        {
            if(value != null)
            {
                // Lists longer than 32767 do not fit this signed 16-bit count.
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads a FloatingAward from the current position and returns it as a new instance.
        /// </summary>
        public static FloatingAward Read_FloatingAward(BinaryReader s)
        {
            FloatingAward value = new FloatingAward();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a list of FloatingAward records. A zero prefix consumes two bytes and returns
        /// null.
        /// </summary>
        public static List<FloatingAward> ReadList_FloatingAward(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<FloatingAward> list = new List<FloatingAward>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Appended in read order, so the list index matches the order the writer used.
                list.Add(Read_FloatingAward(s));
            }

            return list;
        }

        /// <summary>
        /// Writes a single FloatingAward by calling its Serialize.
        /// </summary>
        public static void Write_FloatingAward(BinaryWriter s, FloatingAward value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Count, then records; a null list writes count 0 and nothing else.
        /// </summary>
        public static void WriteList_FloatingAward(BinaryWriter s, List<FloatingAward> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one Friend2InfoSimple record; the new instance is filled only by Deserialize.
        /// </summary>
        public static Friend2InfoSimple Read_Friend2InfoSimple(BinaryReader s)
        {
            Friend2InfoSimple value = new Friend2InfoSimple();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// List reader for Friend2InfoSimple, returning null when the count is zero or less.
        /// </summary>
        public static List<Friend2InfoSimple> ReadList_Friend2InfoSimple(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<Friend2InfoSimple> list = new List<Friend2InfoSimple>((int)size);
            for(int i=0; i<size; ++i)
            {
                // Each entry is decoded by the single-value reader, so any layout change in the
                // record affects both paths equally.
                list.Add(Read_Friend2InfoSimple(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one Friend2InfoSimple through its Serialize, with nothing before or after it.
        /// </summary>
        public static void Write_Friend2InfoSimple(BinaryWriter s, Friend2InfoSimple value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Mirrors ReadList_Friend2InfoSimple: a 16-bit count, then each record in index order.
        /// </summary>
        public static void WriteList_Friend2InfoSimple(BinaryWriter s, List<Friend2InfoSimple> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one Friend2InfoBase by constructing it and deserializing it in place.
        /// </summary>
        public static Friend2InfoBase Read_Friend2InfoBase(BinaryReader s)
        {
            Friend2InfoBase value = new Friend2InfoBase();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a count-prefixed Friend2InfoBase list, or returns null when the count is zero or
        /// negative.
        /// </summary>
        public static List<Friend2InfoBase> ReadList_Friend2InfoBase(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<Friend2InfoBase> list = new List<Friend2InfoBase>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_Friend2InfoBase(s));
            }

            return list;
        }

        /// <summary>
        /// Single-record writer; its byte length depends on Friend2InfoBase's own Serialize.
        /// </summary>
        public static void Write_Friend2InfoBase(BinaryWriter s, Friend2InfoBase value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the count and the records; a list of 1 writes 01 00 and then one record.
        /// </summary>
        public static void WriteList_Friend2InfoBase(BinaryWriter s, List<Friend2InfoBase> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one Friend2InfoFormal record into a newly created object.
        /// </summary>
        public static Friend2InfoFormal Read_Friend2InfoFormal(BinaryReader s)
        {
            Friend2InfoFormal value = new Friend2InfoFormal();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Count-prefixed Friend2InfoFormal list reader; it yields null rather than an empty list
        /// for a zero count.
        /// </summary>
        public static List<Friend2InfoFormal> ReadList_Friend2InfoFormal(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<Friend2InfoFormal> list = new List<Friend2InfoFormal>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_Friend2InfoFormal(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one Friend2InfoFormal with no prefix.
        /// </summary>
        public static void Write_Friend2InfoFormal(BinaryWriter s, Friend2InfoFormal value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the Friend2InfoFormal list with a short count, so it is limited to 32767 entries.
        /// </summary>
        public static void WriteList_Friend2InfoFormal(BinaryWriter s, List<Friend2InfoFormal> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one Friend2InfoCross record from the stream into a new instance.
        /// </summary>
        public static Friend2InfoCross Read_Friend2InfoCross(BinaryReader s)
        {
            Friend2InfoCross value = new Friend2InfoCross();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// List reader for Friend2InfoCross with the shared framing: a count first, then the
        /// records.
        /// </summary>
        public static List<Friend2InfoCross> ReadList_Friend2InfoCross(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<Friend2InfoCross> list = new List<Friend2InfoCross>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_Friend2InfoCross(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one Friend2InfoCross via its own Serialize.
        /// </summary>
        public static void Write_Friend2InfoCross(BinaryWriter s, Friend2InfoCross value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes a count and then the records; a null list writes count 0.
        /// </summary>
        public static void WriteList_Friend2InfoCross(BinaryWriter s, List<Friend2InfoCross> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GodWeaponInfo; Deserialize decides how many bytes are consumed.
        /// </summary>
        public static GodWeaponInfo Read_GodWeaponInfo(BinaryReader s)
        {
            GodWeaponInfo value = new GodWeaponInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a GodWeaponInfo list; a non-positive prefix gives null.
        /// </summary>
        public static List<GodWeaponInfo> ReadList_GodWeaponInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GodWeaponInfo> list = new List<GodWeaponInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GodWeaponInfo(s));
            }

            return list;
        }

        /// <summary>
        /// Writes a single GodWeaponInfo without any count.
        /// </summary>
        public static void Write_GodWeaponInfo(BinaryWriter s, GodWeaponInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Emits the GodWeaponInfo count and then each record in index order.
        /// </summary>
        public static void WriteList_GodWeaponInfo(BinaryWriter s, List<GodWeaponInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildInfo by creating it and filling it from the stream.
        /// </summary>
        public static GuildInfo Read_GuildInfo(BinaryReader s)
        {
            GuildInfo value = new GuildInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a count-prefixed GuildInfo list, returning null for a prefix of zero or less.
        /// </summary>
        public static List<GuildInfo> ReadList_GuildInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildInfo> list = new List<GuildInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildInfo(s));
            }

            return list;
        }

        /// <summary>
        /// Writes one GuildInfo through its Serialize.
        /// </summary>
        public static void Write_GuildInfo(BinaryWriter s, GuildInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Count prefix, then the GuildInfo records; empty and null lists are written the same way.
        /// </summary>
        public static void WriteList_GuildInfo(BinaryWriter s, List<GuildInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildMemberInfo record into a new object.
        /// </summary>
        public static GuildMemberInfo Read_GuildMemberInfo(BinaryReader s)
        {
            GuildMemberInfo value = new GuildMemberInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a list of GuildMemberInfo; a prefix of 10 reads ten records in a row.
        /// </summary>
        public static List<GuildMemberInfo> ReadList_GuildMemberInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildMemberInfo> list = new List<GuildMemberInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildMemberInfo(s));
            }

            return list;
        }

        public static void Write_GuildMemberInfo(BinaryWriter s, GuildMemberInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the GuildMemberInfo count and then each member in order.
        /// </summary>
        public static void WriteList_GuildMemberInfo(BinaryWriter s, List<GuildMemberInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildApplyMemberInfo from the current position.
        /// </summary>
        public static GuildApplyMemberInfo Read_GuildApplyMemberInfo(BinaryReader s)
        {
            GuildApplyMemberInfo value = new GuildApplyMemberInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// List reader for GuildApplyMemberInfo; zero or negative counts give null.
        /// </summary>
        public static List<GuildApplyMemberInfo> ReadList_GuildApplyMemberInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildApplyMemberInfo> list = new List<GuildApplyMemberInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildApplyMemberInfo(s));
            }

            return list;
        }

        public static void Write_GuildApplyMemberInfo(BinaryWriter s, GuildApplyMemberInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the count and each GuildApplyMemberInfo record in index order.
        /// </summary>
        public static void WriteList_GuildApplyMemberInfo(BinaryWriter s, List<GuildApplyMemberInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildBattleInfo into a freshly constructed object.
        /// </summary>
        public static GuildBattleInfo Read_GuildBattleInfo(BinaryReader s)
        {
            GuildBattleInfo value = new GuildBattleInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Count-prefixed GuildBattleInfo list; it returns null on a non-positive count.
        /// </summary>
        public static List<GuildBattleInfo> ReadList_GuildBattleInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildBattleInfo> list = new List<GuildBattleInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildBattleInfo(s));
            }

            return list;
        }

        public static void Write_GuildBattleInfo(BinaryWriter s, GuildBattleInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the GuildBattleInfo list; a null list becomes the two bytes 00 00.
        /// </summary>
        public static void WriteList_GuildBattleInfo(BinaryWriter s, List<GuildBattleInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one OccupyGuildInfo record via its Deserialize.
        /// </summary>
        public static OccupyGuildInfo Read_OccupyGuildInfo(BinaryReader s)
        {
            OccupyGuildInfo value = new OccupyGuildInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads the OccupyGuildInfo list with the shared 16-bit count framing.
        /// </summary>
        public static List<OccupyGuildInfo> ReadList_OccupyGuildInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<OccupyGuildInfo> list = new List<OccupyGuildInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_OccupyGuildInfo(s));
            }

            return list;
        }

        public static void Write_OccupyGuildInfo(BinaryWriter s, OccupyGuildInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the count and each OccupyGuildInfo in order, or count 0 for null.
        /// </summary>
        public static void WriteList_OccupyGuildInfo(BinaryWriter s, List<OccupyGuildInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildBattlePlayerInfo into a new instance.
        /// </summary>
        public static GuildBattlePlayerInfo Read_GuildBattlePlayerInfo(BinaryReader s)
        {
            GuildBattlePlayerInfo value = new GuildBattlePlayerInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a GuildBattlePlayerInfo list; callers must treat a null result as an empty list.
        /// </summary>
        public static List<GuildBattlePlayerInfo> ReadList_GuildBattlePlayerInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildBattlePlayerInfo> list = new List<GuildBattlePlayerInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildBattlePlayerInfo(s));
            }

            return list;
        }

        public static void Write_GuildBattlePlayerInfo(BinaryWriter s, GuildBattlePlayerInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the player list with a short count followed by each record.
        /// </summary>
        public static void WriteList_GuildBattlePlayerInfo(BinaryWriter s, List<GuildBattlePlayerInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildBattleResultInfo record from the stream.
        /// </summary>
        public static GuildBattleResultInfo Read_GuildBattleResultInfo(BinaryReader s)
        {
            GuildBattleResultInfo value = new GuildBattleResultInfo();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Count-prefixed reader for GuildBattleResultInfo, returning null when the count is not
        /// positive.
        /// </summary>
        public static List<GuildBattleResultInfo> ReadList_GuildBattleResultInfo(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildBattleResultInfo> list = new List<GuildBattleResultInfo>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildBattleResultInfo(s));
            }

            return list;
        }

        public static void Write_GuildBattleResultInfo(BinaryWriter s, GuildBattleResultInfo value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the count and each GuildBattleResultInfo in index order.
        /// </summary>
        public static void WriteList_GuildBattleResultInfo(BinaryWriter s, List<GuildBattleResultInfo> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one BiddingGuild by constructing it and calling Deserialize.
        /// </summary>
        public static BiddingGuild Read_BiddingGuild(BinaryReader s)
        {
            BiddingGuild value = new BiddingGuild();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a BiddingGuild list; a prefix of 0 consumes two bytes and returns null.
        /// </summary>
        public static List<BiddingGuild> ReadList_BiddingGuild(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<BiddingGuild> list = new List<BiddingGuild>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_BiddingGuild(s));
            }

            return list;
        }

        public static void Write_BiddingGuild(BinaryWriter s, BiddingGuild value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the BiddingGuild list, limited to 32767 entries by the short count.
        /// </summary>
        public static void WriteList_BiddingGuild(BinaryWriter s, List<BiddingGuild> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildWar record into a new object.
        /// </summary>
        public static GuildWar Read_GuildWar(BinaryReader s)
        {
            GuildWar value = new GuildWar();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a count-prefixed GuildWar list, or returns null for a zero or negative count.
        /// </summary>
        public static List<GuildWar> ReadList_GuildWar(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildWar> list = new List<GuildWar>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildWar(s));
            }

            return list;
        }

        public static void Write_GuildWar(BinaryWriter s, GuildWar value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the GuildWar count, then each record in order.
        /// </summary>
        public static void WriteList_GuildWar(BinaryWriter s, List<GuildWar> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildWarRank record from the current position.
        /// </summary>
        public static GuildWarRank Read_GuildWarRank(BinaryReader s)
        {
            GuildWarRank value = new GuildWarRank();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// List reader for GuildWarRank; the element order matches the order the writer used.
        /// </summary>
        public static List<GuildWarRank> ReadList_GuildWarRank(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildWarRank> list = new List<GuildWarRank>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildWarRank(s));
            }

            return list;
        }

        public static void Write_GuildWarRank(BinaryWriter s, GuildWarRank value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the GuildWarRank list; a null list is written as count 0.
        /// </summary>
        public static void WriteList_GuildWarRank(BinaryWriter s, List<GuildWarRank> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one PebbleState into a newly created instance.
        /// </summary>
        public static PebbleState Read_PebbleState(BinaryReader s)
        {
            PebbleState value = new PebbleState();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a PebbleState list with the shared count framing; it returns null when the count
        /// is zero or less.
        /// </summary>
        public static List<PebbleState> ReadList_PebbleState(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<PebbleState> list = new List<PebbleState>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_PebbleState(s));
            }

            return list;
        }

        public static void Write_PebbleState(BinaryWriter s, PebbleState value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the PebbleState count and each state in index order.
        /// </summary>
        public static void WriteList_PebbleState(BinaryWriter s, List<PebbleState> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one CannonState via its own Deserialize.
        /// </summary>
        public static CannonState Read_CannonState(BinaryReader s)
        {
            CannonState value = new CannonState();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a CannonState list; a prefix of 2 yields two states read back to back.
        /// </summary>
        public static List<CannonState> ReadList_CannonState(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<CannonState> list = new List<CannonState>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_CannonState(s));
            }

            return list;
        }

        public static void Write_CannonState(BinaryWriter s, CannonState value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the CannonState list, or count 0 for null.
        /// </summary>
        public static void WriteList_CannonState(BinaryWriter s, List<CannonState> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildIDList record; it is a single record, not a collection framed by this
        /// class.
        /// </summary>
        public static GuildIDList Read_GuildIDList(BinaryReader s)
        {
            GuildIDList value = new GuildIDList();
            value.Deserialize(s);
            return value;
        }

        /// <summary>
        /// Reads a count-prefixed sequence of GuildIDList records, returning null for a
        /// non-positive count.
        /// </summary>
        public static List<GuildIDList> ReadList_GuildIDList(BinaryReader s)
        {
            short size = s.ReadInt16();
            if(size <= 0)
                return null;

            List<GuildIDList> list = new List<GuildIDList>((int)size);
            for(int i=0; i<size; ++i)
            {
                list.Add(Read_GuildIDList(s));
            }

            return list;
        }

        public static void Write_GuildIDList(BinaryWriter s, GuildIDList value)
        {
            value.Serialize(s);
        }

        /// <summary>
        /// Writes the count and each GuildIDList record in index order.
        /// </summary>
        public static void WriteList_GuildIDList(BinaryWriter s, List<GuildIDList> value)
        {
            if(value != null)
            {
                Write_Int16(s, (short)value.Count);
                for(int i=0; i<value.Count; ++i)
                {
                    value[i].Serialize(s);
                }
            }
            else
            {
                Write_Int16(s, 0);
            }
        }

        /// <summary>
        /// Reads one GuildWarInfoIntegral by constructing it and letting Deserialize consume its
        /// bytes from the current position.
        /// </summary>
        public static GuildWarInfoIntegral Read_GuildWarInfoIntegral(BinaryReader s)
        {
            GuildWarInfoIntegral value = new GuildWarInfoIntegral();
            value.Deserialize(s);
            return value;
        }
    }
}
