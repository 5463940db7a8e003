/*
 * Moves message objects between memory and a binary stream as static helpers on the partial
 * MessageSerializer class, leaving each object's own byte layout to its Serialize and Deserialize
 * methods. Single-value readers build a fresh instance with the parameterless constructor and let
 * it fill itself from the reader, and single-value writers hand the writer to the object. List
 * writers put a 16-bit count in front of the elements and then serialize each element in index
 * order. List readers read that count, return null when it is zero or negative, and otherwise read
 * exactly that many elements through the matching single-value reader. The count prefix is the
 * only framing, so a reader must consume the same types in the same order the writer produced
 * them.
 */
namespace Network.Messages
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    
    
    public partial class MessageSerializer
    {
        /// <summary>
        /// Hands the stream to the record's own Serialize, so the byte layout is whatever
        /// VisitRecord defines. Nothing is written before or after it, so whoever reads these bytes
        /// must already know that a VisitRecord comes next.
        /// </summary>
        public static void Write_VisitRecord(System.IO.BinaryWriter s, VisitRecord value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a 16-bit element count, then each element's bytes in list order, with no
        /// separators between elements. The stream advances by two bytes plus the total size of the
        /// serialized elements.
        /// </summary>
        public static void WriteList_VisitRecord(System.IO.BinaryWriter s, System.Collections.Generic.List<VisitRecord> value)
        {
            // A null list is encoded exactly like an empty one, as a count of zero with nothing
            // after it, so the receiving side cannot tell the two apart.
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // In the default unchecked context the cast keeps only the low 16 bits of Count.
                // The prefix therefore equals the number of elements written only for lists of 0
                // to 32767 entries; for example, a Count of 40000 would go out as -25536.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    // Elements are serialized directly rather than through Write_VisitRecord. Both
                    // paths give the same bytes, because Write_VisitRecord does nothing but call
                    // Serialize.
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Builds a Plant with its parameterless constructor and lets Deserialize fill it from the
        /// current stream position. The reader must therefore sit on the first byte that
        /// Write_Plant produced.
        /// </summary>
        public static Plant Read_Plant(BinaryReader s)
        {
            Plant val = new Plant();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Mirror of WriteList_Plant: reads the 16-bit count, then reads that many Plants in stream
        /// order.
        /// </summary>
        public static System.Collections.Generic.List<Plant> ReadList_Plant(BinaryReader s)
        {
            // BinaryReader.ReadInt16 reads two little-endian bytes, so bytes 03 00 give a length
            // of 3 and FF FF gives -1. It throws EndOfStreamException when fewer than two bytes
            // remain.
            short length = s.ReadInt16();
            // Zero and negative counts both return null rather than an empty list. A list written
            // empty therefore comes back as null, and callers must check for null before using the
            // result.
            if ((length <= 0))
            {
                return null;
            }
            // The capacity is preset to the count so the list does not regrow while it fills. The
            // count is positive at this point and at most 32767.
            System.Collections.Generic.List<Plant> list = new System.Collections.Generic.List<Plant>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                // Each element is read at the current stream position, so element i starts exactly
                // where the Deserialize call for element i-1 stopped.
                list.Add(Read_Plant(s));
            }
            return list;
        }
        
        /// <summary>
        /// Counterpart of Read_Plant: Plant.Deserialize must consume exactly the bytes written
        /// here.
        /// </summary>
        public static void Write_Plant(System.IO.BinaryWriter s, Plant value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Encodes a Plant list in the count-then-elements form that ReadList_Plant expects. A
        /// three-element list gives a two-byte count of 3 followed by three serialized Plants.
        /// </summary>
        public static void WriteList_Plant(System.IO.BinaryWriter s, System.Collections.Generic.List<Plant> value)
        {
            // Null takes the same path as an empty list: a single zero count and no element bytes.
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // The narrowing to short is exact only while Count is at most 32767.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    // Elements go out in index order, and the reader rebuilds them in that same
                    // order.
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Returns a new FarmingPet filled by its own Deserialize. No checks happen here, so any
        /// exception from Deserialize reaches the caller unchanged.
        /// </summary>
        public static FarmingPet Read_FarmingPet(BinaryReader s)
        {
            FarmingPet val = new FarmingPet();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a count-prefixed FarmingPet list. A count of 2 makes two calls to Read_FarmingPet
        /// and returns a two-element list; a count of 0 returns null without reading any further
        /// bytes.
        /// </summary>
        public static System.Collections.Generic.List<FarmingPet> ReadList_FarmingPet(BinaryReader s)
        {
            short length = s.ReadInt16();
            // Only positive counts lead on to element reads. This also keeps a negative value away
            // from the List constructor, which throws ArgumentOutOfRangeException for a negative
            // capacity.
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<FarmingPet> list = new System.Collections.Generic.List<FarmingPet>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_FarmingPet(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes only the pet's own bytes; no type tag or length goes in front of them.
        /// </summary>
        public static void Write_FarmingPet(System.IO.BinaryWriter s, FarmingPet value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes the FarmingPet list with the same two-byte count prefix used by every list writer
        /// in this file, so ReadList_FarmingPet can read it back.
        /// </summary>
        public static void WriteList_FarmingPet(System.IO.BinaryWriter s, System.Collections.Generic.List<FarmingPet> value)
        {
            // Null and empty lists give identical output: one count of zero.
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // With four pets this writes a count of 4, and the loop below then writes exactly
                // four pets.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Constructs and deserializes one HomeLayoutInfo. The object is returned as Deserialize
        /// left it, because no validation happens here.
        /// </summary>
        public static HomeLayoutInfo Read_HomeLayoutInfo(BinaryReader s)
        {
            HomeLayoutInfo val = new HomeLayoutInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads the HomeLayoutInfo list produced by WriteList_HomeLayoutInfo. Reading must begin
        /// exactly at its two count bytes, or the count and every element after it are misread.
        /// </summary>
        public static System.Collections.Generic.List<HomeLayoutInfo> ReadList_HomeLayoutInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            // A count of 0, which is written for both null and empty lists, returns null here.
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<HomeLayoutInfo> list = new System.Collections.Generic.List<HomeLayoutInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                // Elements are appended in stream order, so each list index matches the index the
                // writer used.
                list.Add(Read_HomeLayoutInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Delegates to HomeLayoutInfo.Serialize. This writer and Read_HomeLayoutInfo stay
        /// compatible only while Serialize and Deserialize agree on field order.
        /// </summary>
        public static void Write_HomeLayoutInfo(System.IO.BinaryWriter s, HomeLayoutInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes the count prefix and then each layout's bytes. An empty list produces only the
        /// two-byte zero.
        /// </summary>
        public static void WriteList_HomeLayoutInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<HomeLayoutInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    // The loop re-reads Count on every pass. The list must therefore not change
                    // while it is being written, or the element count can differ from the prefix
                    // already sent.
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Same construct-then-Deserialize pattern as the other single-value readers; the new
        /// instance belongs to the caller.
        /// </summary>
        public static FurniTruePlayerInfo Read_FurniTruePlayerInfo(BinaryReader s)
        {
            FurniTruePlayerInfo val = new FurniTruePlayerInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Returns null for a count that is not positive; otherwise returns a list sized to the
        /// count and filled by Read_FurniTruePlayerInfo.
        /// </summary>
        public static System.Collections.Generic.List<FurniTruePlayerInfo> ReadList_FurniTruePlayerInfo(BinaryReader s)
        {
            // The length is a signed 16-bit value, so the largest list this method can return has
            // 32767 elements.
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<FurniTruePlayerInfo> list = new System.Collections.Generic.List<FurniTruePlayerInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_FurniTruePlayerInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one FurniTruePlayerInfo through its own Serialize, with nothing added around it.
        /// </summary>
        public static void Write_FurniTruePlayerInfo(System.IO.BinaryWriter s, FurniTruePlayerInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// List form for FurniTruePlayerInfo: count first, then each element, in the layout
        /// ReadList_FurniTruePlayerInfo reads.
        /// </summary>
        public static void WriteList_FurniTruePlayerInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<FurniTruePlayerInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // With five entries this writes a count of 5 and then five serialized entries back
                // to back.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Single-value reader that consumes as many bytes as FurniInteractTrueData.Deserialize
        /// reads, and no more.
        /// </summary>
        public static FurniInteractTrueData Read_FurniInteractTrueData(BinaryReader s)
        {
            FurniInteractTrueData val = new FurniInteractTrueData();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Count-prefixed list reader for FurniInteractTrueData. An exception from any element ends
        /// the whole read, and the partly filled list is never returned.
        /// </summary>
        public static System.Collections.Generic.List<FurniInteractTrueData> ReadList_FurniInteractTrueData(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<FurniInteractTrueData> list = new System.Collections.Generic.List<FurniInteractTrueData>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                // Each call to Read_FurniInteractTrueData allocates a new object, so no element
                // shares an instance with another.
                list.Add(Read_FurniInteractTrueData(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes the single value through its Serialize, in the layout Read_FurniInteractTrueData
        /// reads back.
        /// </summary>
        public static void Write_FurniInteractTrueData(System.IO.BinaryWriter s, FurniInteractTrueData value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a FurniInteractTrueData list as a 16-bit count followed by the elements in index
        /// order.
        /// </summary>
        public static void WriteList_FurniInteractTrueData(System.IO.BinaryWriter s, System.Collections.Generic.List<FurniInteractTrueData> value)
        {
            // The null check runs before Count is touched, so a null list writes a zero count
            // instead of throwing.
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one GivingFurniTrue by creating it and letting it deserialize itself from the
        /// reader.
        /// </summary>
        public static GivingFurniTrue Read_GivingFurniTrue(BinaryReader s)
        {
            GivingFurniTrue val = new GivingFurniTrue();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reverses WriteList_GivingFurniTrue. A single-element list written as count 1 plus one
        /// element comes back as a one-element list.
        /// </summary>
        public static System.Collections.Generic.List<GivingFurniTrue> ReadList_GivingFurniTrue(BinaryReader s)
        {
            short length = s.ReadInt16();
            // A non-positive count ends the read after just the two prefix bytes.
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<GivingFurniTrue> list = new System.Collections.Generic.List<GivingFurniTrue>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_GivingFurniTrue(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one GivingFurniTrue; pair it with Read_GivingFurniTrue on the receiving side.
        /// </summary>
        public static void Write_GivingFurniTrue(System.IO.BinaryWriter s, GivingFurniTrue value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// List writer for GivingFurniTrue in the same count-then-elements layout.
        /// </summary>
        public static void WriteList_GivingFurniTrue(System.IO.BinaryWriter s, System.Collections.Generic.List<GivingFurniTrue> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // The prefix is written before any element, so the reader knows how many elements
                // to expect before it reads the first one.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MD5 value through its own Deserialize. This is the MD5 type of this namespace,
        /// constructed with new, and the method does no hashing of its own.
        /// </summary>
        public static MD5 Read_MD5(BinaryReader s)
        {
            MD5 val = new MD5();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a count-prefixed MD5 list, or returns null when the count is zero or negative.
        /// </summary>
        public static System.Collections.Generic.List<MD5> ReadList_MD5(BinaryReader s)
        {
            short length = s.ReadInt16();
            // Zero comes from both null and empty lists on the writer side, and both map to null
            // here.
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MD5> list = new System.Collections.Generic.List<MD5>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MD5(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MD5 value through its Serialize.
        /// </summary>
        public static void Write_MD5(System.IO.BinaryWriter s, MD5 value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes an MD5 list: a 16-bit count followed by each value in order.
        /// </summary>
        public static void WriteList_MD5(System.IO.BinaryWriter s, System.Collections.Generic.List<MD5> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // The count must fit in a signed 16-bit value for ReadList_MD5 to read back the
                // same number of entries.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Creates a RoleHeadPic and fills it from the stream.
        /// </summary>
        public static RoleHeadPic Read_RoleHeadPic(BinaryReader s)
        {
            RoleHeadPic val = new RoleHeadPic();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads the RoleHeadPic list written by WriteList_RoleHeadPic. A count of 3 yields three
        /// Read_RoleHeadPic calls in a row.
        /// </summary>
        public static System.Collections.Generic.List<RoleHeadPic> ReadList_RoleHeadPic(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            // The list is pre-sized to the positive count read just above.
            System.Collections.Generic.List<RoleHeadPic> list = new System.Collections.Generic.List<RoleHeadPic>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_RoleHeadPic(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one RoleHeadPic as defined by its Serialize.
        /// </summary>
        public static void Write_RoleHeadPic(System.IO.BinaryWriter s, RoleHeadPic value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// List writer for RoleHeadPic in the count-then-elements layout.
        /// </summary>
        public static void WriteList_RoleHeadPic(System.IO.BinaryWriter s, System.Collections.Generic.List<RoleHeadPic> value)
        {
            if ((value == null))
            {
                // A zero count stands in for a null list, and the reader turns it into null again.
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one GiftHistory entry by construction followed by Deserialize.
        /// </summary>
        public static GiftHistory Read_GiftHistory(BinaryReader s)
        {
            GiftHistory val = new GiftHistory();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a GiftHistory list. The returned list is new on every call and belongs to the
        /// caller.
        /// </summary>
        public static System.Collections.Generic.List<GiftHistory> ReadList_GiftHistory(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<GiftHistory> list = new System.Collections.Generic.List<GiftHistory>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                // Entries come back in the order the writer's loop sent them.
                list.Add(Read_GiftHistory(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one GiftHistory through its Serialize.
        /// </summary>
        public static void Write_GiftHistory(System.IO.BinaryWriter s, GiftHistory value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a GiftHistory list as count plus entries; null is sent as zero.
        /// </summary>
        public static void WriteList_GiftHistory(System.IO.BinaryWriter s, System.Collections.Generic.List<GiftHistory> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // A list of 0 to 32767 entries gets an exact prefix, and larger counts are
                // narrowed to 16 bits.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one NameTable by letting a new instance deserialize itself.
        /// </summary>
        public static NameTable Read_NameTable(BinaryReader s)
        {
            NameTable val = new NameTable();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a count-prefixed NameTable list.
        /// </summary>
        public static System.Collections.Generic.List<NameTable> ReadList_NameTable(BinaryReader s)
        {
            // If the stream holds fewer than two bytes here, ReadInt16 throws and nothing is
            // returned.
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<NameTable> list = new System.Collections.Generic.List<NameTable>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_NameTable(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one NameTable through its Serialize.
        /// </summary>
        public static void Write_NameTable(System.IO.BinaryWriter s, NameTable value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a NameTable list: two-byte count, then each table.
        /// </summary>
        public static void WriteList_NameTable(System.IO.BinaryWriter s, System.Collections.Generic.List<NameTable> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    // Each table writes its own bytes directly to the same writer, one after
                    // another.
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one LookInfoItem through construction and Deserialize.
        /// </summary>
        public static LookInfoItem Read_LookInfoItem(BinaryReader s)
        {
            LookInfoItem val = new LookInfoItem();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads the LookInfoItem list produced by WriteList_LookInfoItem, or returns null for a
        /// non-positive count.
        /// </summary>
        public static System.Collections.Generic.List<LookInfoItem> ReadList_LookInfoItem(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            // The capacity equals the count, so filling the list never forces it to grow.
            System.Collections.Generic.List<LookInfoItem> list = new System.Collections.Generic.List<LookInfoItem>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_LookInfoItem(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one LookInfoItem via its Serialize.
        /// </summary>
        public static void Write_LookInfoItem(System.IO.BinaryWriter s, LookInfoItem value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a LookInfoItem list in the count-prefixed layout.
        /// </summary>
        public static void WriteList_LookInfoItem(System.IO.BinaryWriter s, System.Collections.Generic.List<LookInfoItem> value)
        {
            // A null list becomes a zero count, so callers may pass null to mean no items.
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one GiftItemInfo by creating it and deserializing it.
        /// </summary>
        public static GiftItemInfo Read_GiftItemInfo(BinaryReader s)
        {
            GiftItemInfo val = new GiftItemInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a GiftItemInfo list. A stream holding count 2 followed by two items yields a
        /// two-element list.
        /// </summary>
        public static System.Collections.Generic.List<GiftItemInfo> ReadList_GiftItemInfo(BinaryReader s)
        {
            // The signed 16-bit prefix is read first; everything after it depends on this value.
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<GiftItemInfo> list = new System.Collections.Generic.List<GiftItemInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_GiftItemInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one GiftItemInfo via its Serialize.
        /// </summary>
        public static void Write_GiftItemInfo(System.IO.BinaryWriter s, GiftItemInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a GiftItemInfo list with a 16-bit count in front of the elements.
        /// </summary>
        public static void WriteList_GiftItemInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<GiftItemInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // The count is sent before any element bytes, so the reader can size its list up
                // front.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one LookInfoItemAtMall by constructing it and letting it deserialize itself.
        /// </summary>
        public static LookInfoItemAtMall Read_LookInfoItemAtMall(BinaryReader s)
        {
            LookInfoItemAtMall val = new LookInfoItemAtMall();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a count-prefixed LookInfoItemAtMall list, returning null for zero or negative
        /// counts.
        /// </summary>
        public static System.Collections.Generic.List<LookInfoItemAtMall> ReadList_LookInfoItemAtMall(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<LookInfoItemAtMall> list = new System.Collections.Generic.List<LookInfoItemAtMall>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                // Elements are read one after another with no padding or separators between them.
                list.Add(Read_LookInfoItemAtMall(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one LookInfoItemAtMall via its Serialize.
        /// </summary>
        public static void Write_LookInfoItemAtMall(System.IO.BinaryWriter s, LookInfoItemAtMall value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a LookInfoItemAtMall list as count followed by elements; null and empty both
        /// write a zero count.
        /// </summary>
        public static void WriteList_LookInfoItemAtMall(System.IO.BinaryWriter s, System.Collections.Generic.List<LookInfoItemAtMall> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one UseItemCD by creating it and deserializing it from the reader.
        /// </summary>
        public static UseItemCD Read_UseItemCD(BinaryReader s)
        {
            UseItemCD val = new UseItemCD();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a UseItemCD list; a count of 0 gives null instead of an empty list.
        /// </summary>
        public static System.Collections.Generic.List<UseItemCD> ReadList_UseItemCD(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<UseItemCD> list = new System.Collections.Generic.List<UseItemCD>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_UseItemCD(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one UseItemCD via its Serialize.
        /// </summary>
        public static void Write_UseItemCD(System.IO.BinaryWriter s, UseItemCD value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a UseItemCD list, count first.
        /// </summary>
        public static void WriteList_UseItemCD(System.IO.BinaryWriter s, System.Collections.Generic.List<UseItemCD> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                // The count is narrowed to short; for example, 12 entries give a prefix of 12.
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one UseItemGainGoodsTips via construction and Deserialize.
        /// </summary>
        public static UseItemGainGoodsTips Read_UseItemGainGoodsTips(BinaryReader s)
        {
            UseItemGainGoodsTips val = new UseItemGainGoodsTips();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a UseItemGainGoodsTips list in the shared count-then-elements layout.
        /// </summary>
        public static System.Collections.Generic.List<UseItemGainGoodsTips> ReadList_UseItemGainGoodsTips(BinaryReader s)
        {
            // Reading the prefix advances the stream by two bytes, whatever value it holds.
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<UseItemGainGoodsTips> list = new System.Collections.Generic.List<UseItemGainGoodsTips>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_UseItemGainGoodsTips(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one UseItemGainGoodsTips via its Serialize.
        /// </summary>
        public static void Write_UseItemGainGoodsTips(System.IO.BinaryWriter s, UseItemGainGoodsTips value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a UseItemGainGoodsTips list; a null list is sent as a zero count.
        /// </summary>
        public static void WriteList_UseItemGainGoodsTips(System.IO.BinaryWriter s, System.Collections.Generic.List<UseItemGainGoodsTips> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one UseItemGainCoinTips by creating it and letting it deserialize itself.
        /// </summary>
        public static UseItemGainCoinTips Read_UseItemGainCoinTips(BinaryReader s)
        {
            UseItemGainCoinTips val = new UseItemGainCoinTips();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a UseItemGainCoinTips list; a non-positive count returns null.
        /// </summary>
        public static System.Collections.Generic.List<UseItemGainCoinTips> ReadList_UseItemGainCoinTips(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<UseItemGainCoinTips> list = new System.Collections.Generic.List<UseItemGainCoinTips>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_UseItemGainCoinTips(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one UseItemGainCoinTips via its Serialize.
        /// </summary>
        public static void Write_UseItemGainCoinTips(System.IO.BinaryWriter s, UseItemGainCoinTips value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a UseItemGainCoinTips list as a 16-bit count plus the elements in order.
        /// </summary>
        public static void WriteList_UseItemGainCoinTips(System.IO.BinaryWriter s, System.Collections.Generic.List<UseItemGainCoinTips> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MysteriousShopItem by construction followed by Deserialize.
        /// </summary>
        public static MysteriousShopItem Read_MysteriousShopItem(BinaryReader s)
        {
            MysteriousShopItem val = new MysteriousShopItem();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MysteriousShopItem list. A count of 6 means six items follow back to back and
        /// are read in that order.
        /// </summary>
        public static System.Collections.Generic.List<MysteriousShopItem> ReadList_MysteriousShopItem(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MysteriousShopItem> list = new System.Collections.Generic.List<MysteriousShopItem>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MysteriousShopItem(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MysteriousShopItem via its Serialize.
        /// </summary>
        public static void Write_MysteriousShopItem(System.IO.BinaryWriter s, MysteriousShopItem value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MysteriousShopItem list in the count-prefixed layout that
        /// ReadList_MysteriousShopItem reads.
        /// </summary>
        public static void WriteList_MysteriousShopItem(System.IO.BinaryWriter s, System.Collections.Generic.List<MysteriousShopItem> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one RefindResInfo by creating it and deserializing it.
        /// </summary>
        public static RefindResInfo Read_RefindResInfo(BinaryReader s)
        {
            RefindResInfo val = new RefindResInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a RefindResInfo list; the result is null when the prefix is zero or negative.
        /// </summary>
        public static System.Collections.Generic.List<RefindResInfo> ReadList_RefindResInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<RefindResInfo> list = new System.Collections.Generic.List<RefindResInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_RefindResInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one RefindResInfo via its Serialize.
        /// </summary>
        public static void Write_RefindResInfo(System.IO.BinaryWriter s, RefindResInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a RefindResInfo list: count, then each entry in index order.
        /// </summary>
        public static void WriteList_RefindResInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<RefindResInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one GameServerInfo through construction and Deserialize.
        /// </summary>
        public static GameServerInfo Read_GameServerInfo(BinaryReader s)
        {
            GameServerInfo val = new GameServerInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a GameServerInfo list; with a count of 1 it returns a one-element list.
        /// </summary>
        public static System.Collections.Generic.List<GameServerInfo> ReadList_GameServerInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<GameServerInfo> list = new System.Collections.Generic.List<GameServerInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_GameServerInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one GameServerInfo via its Serialize.
        /// </summary>
        public static void Write_GameServerInfo(System.IO.BinaryWriter s, GameServerInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a GameServerInfo list; null and empty both become a single zero count.
        /// </summary>
        public static void WriteList_GameServerInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<GameServerInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one GainLuckyCoinInfo by creating it and letting it deserialize itself.
        /// </summary>
        public static GainLuckyCoinInfo Read_GainLuckyCoinInfo(BinaryReader s)
        {
            GainLuckyCoinInfo val = new GainLuckyCoinInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a GainLuckyCoinInfo list in the count-then-elements layout.
        /// </summary>
        public static System.Collections.Generic.List<GainLuckyCoinInfo> ReadList_GainLuckyCoinInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<GainLuckyCoinInfo> list = new System.Collections.Generic.List<GainLuckyCoinInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_GainLuckyCoinInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one GainLuckyCoinInfo via its Serialize.
        /// </summary>
        public static void Write_GainLuckyCoinInfo(System.IO.BinaryWriter s, GainLuckyCoinInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a GainLuckyCoinInfo list with a 16-bit count prefix.
        /// </summary>
        public static void WriteList_GainLuckyCoinInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<GainLuckyCoinInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MailInfo by constructing it and filling it from the reader.
        /// </summary>
        public static MailInfo Read_MailInfo(BinaryReader s)
        {
            MailInfo val = new MailInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MailInfo list. Because an empty list comes back as null, callers must treat null
        /// as having no mails.
        /// </summary>
        public static System.Collections.Generic.List<MailInfo> ReadList_MailInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MailInfo> list = new System.Collections.Generic.List<MailInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MailInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MailInfo via its Serialize.
        /// </summary>
        public static void Write_MailInfo(System.IO.BinaryWriter s, MailInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MailInfo list, count first and then each mail in index order.
        /// </summary>
        public static void WriteList_MailInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<MailInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MailItem through construction and Deserialize.
        /// </summary>
        public static MailItem Read_MailItem(BinaryReader s)
        {
            MailItem val = new MailItem();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MailItem list; a count of 0 or below returns null after consuming only the two
        /// prefix bytes.
        /// </summary>
        public static System.Collections.Generic.List<MailItem> ReadList_MailItem(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MailItem> list = new System.Collections.Generic.List<MailItem>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MailItem(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MailItem via its Serialize.
        /// </summary>
        public static void Write_MailItem(System.IO.BinaryWriter s, MailItem value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MailItem list in the count-prefixed layout.
        /// </summary>
        public static void WriteList_MailItem(System.IO.BinaryWriter s, System.Collections.Generic.List<MailItem> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MailItemAll by creating it and deserializing it.
        /// </summary>
        public static MailItemAll Read_MailItemAll(BinaryReader s)
        {
            MailItemAll val = new MailItemAll();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MailItemAll list; each element is a separate new instance.
        /// </summary>
        public static System.Collections.Generic.List<MailItemAll> ReadList_MailItemAll(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MailItemAll> list = new System.Collections.Generic.List<MailItemAll>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MailItemAll(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MailItemAll via its Serialize.
        /// </summary>
        public static void Write_MailItemAll(System.IO.BinaryWriter s, MailItemAll value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MailItemAll list: two-byte count, then the elements.
        /// </summary>
        public static void WriteList_MailItemAll(System.IO.BinaryWriter s, System.Collections.Generic.List<MailItemAll> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MailCoin by construction followed by Deserialize.
        /// </summary>
        public static MailCoin Read_MailCoin(BinaryReader s)
        {
            MailCoin val = new MailCoin();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MailCoin list. A count of 2 followed by two coins yields two entries in stream
        /// order.
        /// </summary>
        public static System.Collections.Generic.List<MailCoin> ReadList_MailCoin(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MailCoin> list = new System.Collections.Generic.List<MailCoin>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MailCoin(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MailCoin via its Serialize.
        /// </summary>
        public static void Write_MailCoin(System.IO.BinaryWriter s, MailCoin value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MailCoin list; a null list is sent as a zero count.
        /// </summary>
        public static void WriteList_MailCoin(System.IO.BinaryWriter s, System.Collections.Generic.List<MailCoin> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MailDetail by constructing it and letting it deserialize itself.
        /// </summary>
        public static MailDetail Read_MailDetail(BinaryReader s)
        {
            MailDetail val = new MailDetail();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MailDetail list in the shared layout; a non-positive count returns null.
        /// </summary>
        public static System.Collections.Generic.List<MailDetail> ReadList_MailDetail(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MailDetail> list = new System.Collections.Generic.List<MailDetail>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MailDetail(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MailDetail via its Serialize.
        /// </summary>
        public static void Write_MailDetail(System.IO.BinaryWriter s, MailDetail value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MailDetail list, count first and then each detail.
        /// </summary>
        public static void WriteList_MailDetail(System.IO.BinaryWriter s, System.Collections.Generic.List<MailDetail> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one retMailOpt by creating it and deserializing it.
        /// </summary>
        public static retMailOpt Read_retMailOpt(BinaryReader s)
        {
            retMailOpt val = new retMailOpt();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a retMailOpt list; the prefix decides how many Read_retMailOpt calls follow.
        /// </summary>
        public static System.Collections.Generic.List<retMailOpt> ReadList_retMailOpt(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<retMailOpt> list = new System.Collections.Generic.List<retMailOpt>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_retMailOpt(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one retMailOpt via its Serialize.
        /// </summary>
        public static void Write_retMailOpt(System.IO.BinaryWriter s, retMailOpt value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a retMailOpt list as a 16-bit count plus the elements.
        /// </summary>
        public static void WriteList_retMailOpt(System.IO.BinaryWriter s, System.Collections.Generic.List<retMailOpt> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one MallInfo through construction and Deserialize.
        /// </summary>
        public static MallInfo Read_MallInfo(BinaryReader s)
        {
            MallInfo val = new MallInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a MallInfo list; zero or negative counts give null.
        /// </summary>
        public static System.Collections.Generic.List<MallInfo> ReadList_MallInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<MallInfo> list = new System.Collections.Generic.List<MallInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_MallInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one MallInfo via its Serialize.
        /// </summary>
        public static void Write_MallInfo(System.IO.BinaryWriter s, MallInfo value)
        {
            value.Serialize(s);
        }
        
        /// <summary>
        /// Writes a MallInfo list in the count-then-elements layout.
        /// </summary>
        public static void WriteList_MallInfo(System.IO.BinaryWriter s, System.Collections.Generic.List<MallInfo> value)
        {
            if ((value == null))
            {
                Write_Int16(s, ((short)(0)));
            }
            else
            {
                Write_Int16(s, ((short)(value.Count)));
                for (int i = 0; (i < value.Count); i = (i + 1))
                {
                    value[i].Serialize(s);
                }
            }
        }
        
        /// <summary>
        /// Reads one GroupBuyGoodsInfo by creating it and letting it deserialize itself.
        /// </summary>
        public static GroupBuyGoodsInfo Read_GroupBuyGoodsInfo(BinaryReader s)
        {
            GroupBuyGoodsInfo val = new GroupBuyGoodsInfo();
            val.Deserialize(s);
            return val;
        }
        
        /// <summary>
        /// Reads a GroupBuyGoodsInfo list; a count of 3 gives three entries, and 0 gives null.
        /// </summary>
        public static System.Collections.Generic.List<GroupBuyGoodsInfo> ReadList_GroupBuyGoodsInfo(BinaryReader s)
        {
            short length = s.ReadInt16();
            if ((length <= 0))
            {
                return null;
            }
            System.Collections.Generic.List<GroupBuyGoodsInfo> list = new System.Collections.Generic.List<GroupBuyGoodsInfo>(length);
            for (int i = 0; (i < length); i = (i + 1))
            {
                list.Add(Read_GroupBuyGoodsInfo(s));
            }
            return list;
        }
        
        /// <summary>
        /// Writes one GroupBuyGoodsInfo through its Serialize, in the layout Read_GroupBuyGoodsInfo
        /// reads back.
        /// </summary>
        public static void Write_GroupBuyGoodsInfo(System.IO.BinaryWriter s, GroupBuyGoodsInfo value)
        {
            value.Serialize(s);
        }
    }
}
