// Stand-in for an NTP time server (an outside server, not available here): answers each RFC 2030 (SNTP) request on
// this machine's loopback address with this machine's clock.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandInServers
{
    public class NtpServer : IDisposable
    {
        private const int PACKET_SIZE = 48;
        private static readonly DateTime ERA = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly UdpClient m_Udp;

        // Port 0: any free port.
        public NtpServer(int port)
        {
            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(Serve) { IsBackground = true, Name = "NtpServer" }.Start();
        }

        private int m_Requests;

        public int Port
        {
            get { return ((IPEndPoint)m_Udp.Client.LocalEndPoint).Port; }
        }

        // How many requests it has answered.
        public int Requests
        {
            get { return Volatile.Read(ref m_Requests); }
        }

        public void Dispose()
        {
            m_Udp.Close();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = m_Udp.Receive(ref client);
                    if (request.Length < PACKET_SIZE)
                    {
                        continue;
                    }
                    Console.WriteLine("[NtpServer] request from " + client);
                    byte[] reply = new byte[PACKET_SIZE];
                    reply[0] = (byte)((request[0] & 0x38) | 4);    // no leap warning, the client's version, mode server
                    reply[1] = 1;                                   // stratum 1: its own clock
                    reply[3] = 0xEC;                                // precision about a microsecond
                    Buffer.BlockCopy(new[] { (byte)'L', (byte)'O', (byte)'C', (byte)'L' }, 0, reply, 12, 4);
                    Buffer.BlockCopy(request, 40, reply, 24, 8);    // originate: the client's transmit time
                    DateTime now = DateTime.UtcNow;
                    WriteTimestamp(reply, 16, now);                 // reference, receive and transmit times
                    WriteTimestamp(reply, 32, now);
                    WriteTimestamp(reply, 40, now);
                    m_Udp.Send(reply, reply.Length, client);
                    Interlocked.Increment(ref m_Requests);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // Seconds since 1900 and the fraction of a second, both 32 bits, most significant byte first.
        private static void WriteTimestamp(byte[] packet, int offset, DateTime time)
        {
            ulong ticks = (ulong)(time - ERA).Ticks;
            ulong seconds = ticks / TimeSpan.TicksPerSecond;
            ulong fraction = (ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            ulong stamp = seconds << 32 | fraction;
            for (int i = 0; i < 8; i++)
            {
                packet[offset + i] = (byte)(stamp >> (56 - 8 * i));
            }
        }
    }
}
