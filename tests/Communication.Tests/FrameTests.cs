/*
 * Checks the Modbus RTU and ASCII frames of ModbusRtuConnector and ModbusAsciiConnector without a
 * serial port. Line joins two loopback TCP streams: the connector gets one, and the test reads and
 * writes the other as the device. Each round sends Request from a background task, reads the exact
 * frame the connector wrote, writes a frame back and waits for the task. The second round alters
 * the check bytes or characters and expects an InvalidDataException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Obledex.PLC.Common.Communication.Connector;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The frames that ModbusMaster's serial connectors put on the line and accept from it. A
    /// socket pair stands for the serial line; the test plays the device.
    /// </summary>
    public class FrameTests
    {
        /// <summary>Read holding registers 0 to 9 of device 1, as the Modbus specification frames it.</summary>
        private static readonly byte[] Request = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A };

        [Fact]
        public void RtuFrameCarriesItsCrcAndABadCrcIsRefused()
        {
            Line((master, device) =>
            {
                ModbusRtuConnector connector = new ModbusRtuConnector(1, master, 500);
                // The frame is Request followed by two check bytes.
                byte[] rtu = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD };

                // SendAndReceive blocks until an answer arrives, so it runs on a task while this
                // thread plays the device.
                Task<byte[]> answer = Task.Run(() => connector.SendAndReceive(Request));
                Assert.Equal(rtu, Read(device, rtu.Length));
                device.Write(rtu, 0, rtu.Length);
                // The result equals Request, so the connector strips the two check bytes before
                // returning the frame.
                Assert.Equal(Request, answer.Result);

                answer = Task.Run(() => connector.SendAndReceive(Request));
                Read(device, rtu.Length);
                // Flipping the low bit of the last check byte leaves the payload as it was but
                // breaks the check.
                rtu[7] ^= 0x01;
                device.Write(rtu, 0, rtu.Length);
                // answer.Result wraps the connector's exception in an AggregateException, so the
                // type is checked on InnerException.
                Assert.IsType<InvalidDataException>(Assert.Throws<AggregateException>(() => answer.Result).InnerException);
            });
        }

        [Fact]
        public void AsciiFrameCarriesItsLrcAndABadLrcIsRefused()
        {
            Line((master, device) =>
            {
                ModbusAsciiConnector connector = new ModbusAsciiConnector(1, master, 500);
                // The frame is ':', the hex text of Request, two check characters, then CR LF.
                byte[] ascii = Encoding.ASCII.GetBytes(":01030000000AF2\r\n");

                Task<byte[]> answer = Task.Run(() => connector.SendAndReceive(Request));
                Assert.Equal(ascii, Read(device, ascii.Length));
                device.Write(ascii, 0, ascii.Length);
                Assert.Equal(Request, answer.Result);

                answer = Task.Run(() => connector.SendAndReceive(Request));
                Read(device, ascii.Length);
                // Only the last check character differs from the frame the device accepted.
                ascii = Encoding.ASCII.GetBytes(":01030000000AF3\r\n");
                device.Write(ascii, 0, ascii.Length);
                Assert.IsType<InvalidDataException>(Assert.Throws<AggregateException>(() => answer.Result).InnerException);
            });
        }

        private static void Line(Action<Stream, Stream> test)
        {
            // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (TcpClient master = new TcpClient())
            {
                master.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using (TcpClient device = listener.AcceptTcpClient())
                {
                    // The listener is stopped once the single connection is accepted.
                    listener.Stop();
                    // The 2000 ms read timeout makes Read fail, instead of hanging, when the
                    // connector writes fewer bytes than expected.
                    device.GetStream().ReadTimeout = 2000;
                    test(master.GetStream(), device.GetStream());
                }
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                // Stream.Read can return fewer bytes than asked, so the loop keeps reading until
                // count bytes have arrived.
                offset += stream.Read(buffer, offset, count - offset);
            }
            return buffer;
        }
    }
}
