using System.IO;
using System.Reflection;
using System.Text;
using Database;
using Xunit;

namespace Client.Tests
{
    public class NetworkTests
    {
        static void WriteString(BinaryWriter w, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            w.Write(b.Length);
            w.Write(b);
        }

        // A needForSpeedItem section in the layout of the table readers: row count, string pool
        // block, key flag, id length, (id, row offset) pairs, row data block.
        [Fact]
        public void TableBlobReadsThroughByteArrayIntoCfgRows()
        {
            MemoryStream rows = new MemoryStream();
            BinaryWriter rw = new BinaryWriter(rows);
            rw.Write(3); rw.Write(17); WriteString(rw, "Boost"); WriteString(rw, "Nitro");
            int second = (int)rows.Length;
            rw.Write(4); rw.Write(18); WriteString(rw, "Shield"); WriteString(rw, "Guard");

            MemoryStream blob = new MemoryStream();
            BinaryWriter w = new BinaryWriter(blob);
            w.Write(2);
            w.Write(0);
            w.Write(1); w.Write(4);
            w.Write(101); w.Write(0);
            w.Write(102); w.Write(second);
            w.Write((int)rows.Length); w.Write(rows.ToArray());

            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, blob.ToArray());
            ByteArray ba = new ByteArray(path);
            typeof(CfgneedForSpeedItem).GetMethod("FillBinary", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { ba });
            File.Delete(path);

            Assert.Equal(ba.length, ba.position);
            CfgneedForSpeedItem row = CfgneedForSpeedItem.Get(102);
            Assert.Equal(4, row.logic_group_id);
            Assert.Equal(18, row.icon);
            Assert.Equal("Shield", row.text);
            Assert.Equal("Guard", row.name);
            Assert.Null(CfgneedForSpeedItem.Get(103));
        }
    }
}
