/*
 * Stand-in for XNA's Microsoft.Xna.Framework.Net packet reader, which MonoGame does not have: it
 * reads the values of one received packet from its bytes.
 */
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketReader : BinaryReader
    {
        public PacketReader(byte[] packet)
            : base(new MemoryStream(packet))
        {
        }
    }
}
