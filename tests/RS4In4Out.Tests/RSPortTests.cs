using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using RS4In4Out;
using Xunit;

namespace RS4In4Out.Tests
{
    /// <summary>
    /// Mono can't open a serial port here, so the board runs without its port: the replies of the board are
    /// handed to RSPort's receive handler, and the frames it would send are checked as built.
    /// </summary>
    public class RSPortTests
    {
        static byte[] Reply(byte inputs)
        {
            var frame = new byte[] { 1, 2, 1, inputs, 0, 0 };
            int crc = RSPort.Crc(frame, 4);
            frame[4] = (byte)crc;
            frame[5] = (byte)(crc >> 8);
            return frame;
        }

        [Fact]
        public void InputChangeReportsOnlyTheChangedInputs()
        {
            var rs = new RSPort("COM9", 9600, Parity.None, 8, StopBits.One);
            var changes = new List<Dictionary<StateID, bool>>();
            rs.ChangeDataReceived += (sender, data) => changes.Add(data);

            Assert.True(rs.Receive(Reply(0x01)));        // first reading: every input
            Assert.True(rs.Receive(Reply(0x01)));        // no change: no event
            Assert.True(rs.Receive(Reply(0x10)));        // input 1 off, input 5 on

            Assert.Equal(2, changes.Count);
            Assert.Equal(8, changes[0].Count);
            Assert.True(changes[0][StateID.ID01]);
            Assert.Equal(new[] { "ID01 False", "ID05 True" }, changes[1].Select(c => c.Key + " " + c.Value));
        }

        [Fact]
        public void DamagedOrForeignReplyIsRefused()
        {
            var rs = new RSPort("COM9", 9600, Parity.None, 8, StopBits.One);
            int events = 0;
            rs.ChangeDataReceived += (sender, data) => events++;
            byte[] damaged = Reply(0x01);
            damaged[3] = 0x03;
            byte[] exception = { 1, 0x82, 2, 0, 0, 0 };
            Assert.False(rs.Receive(damaged));
            Assert.False(rs.Receive(exception));
            Assert.Equal(0, events);
        }

        [Fact]
        public void OutputWriteAndInputReadFrames()
        {
            var rs = new RSPort("COM9", 9600, Parity.None, 8, StopBits.One);
            rs.WriteData(OutputNo.OutPut03, WriteState.Open);
            rs.WriteData(OutputNo.OutPut01, WriteState.Close);
            Assert.True(rs.Pending.TryDequeue(out byte[] open));
            Assert.True(rs.Pending.TryDequeue(out byte[] close));
            // Modbus RTU: write single coil 2 ON / coil 0 OFF, read 8 inputs (CRC low byte first)
            Assert.Equal(new byte[] { 0x01, 0x05, 0x00, 0x02, 0xFF, 0x00, 0x2D, 0xFA }, open);
            Assert.Equal(new byte[] { 0x01, 0x05, 0x00, 0x00, 0x00, 0x00, 0xCD, 0xCA }, close);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x00, 0x00, 0x08, 0x79, 0xCC }, RSPort.ReadInputsFrame);
        }
    }
}
