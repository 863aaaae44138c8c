/*
 * Finds free TCP ports by reading the system TCP connection table through GetTcpTable in
 * iphlpapi.dll and parsing each row's local port from the raw buffer. It then scans a port range
 * for numbers that are absent from that table and that NetHelper also reports as available.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Net;
using Brilerel.Infrastructure;
using Atheros.Toolkit;
namespace Brilerel.SocektServer.Services
{
    /// <summary>
    /// GetTcpPortList fills only Port; the other fields keep their defaults.
    /// </summary>
    public struct TCPMibTCPRow
    {
        public string StrState;
        public int IntState;
        public int Port;
        public IPEndPoint Local;
        public IPEndPoint Remote;
    }
    public struct TCPMibTCPTable
    {
        public int DwNumEntries;
        public TCPMibTCPRow[] Table;
    }

    public static class TCPHelper
    {
        public static int[] GetFreePort(int startPort, int endPort, int portCount)
        {
            if (portCount <= 0)
            {
                throw new ArgumentException("portCount");
            }
            int count = 0;
            int[] freePortList = new int[portCount];
            TCPMibTCPTable TcpPortList = GetTcpPortList();
            if (TcpPortList.DwNumEntries == 0)
            {
                // An unreadable or empty table returns null rather than an array, so callers must
                // test for it.
                return null;
            }
            // endPort is exclusive. For example, with range 8001 to 8999, portCount 2, 8001 listed
            // in the table, and 8002 and 8003 available, the result is {8002, 8003}.
            for (int i = startPort; i < endPort; i++)
            {
                bool portAvailable = true;
                foreach (TCPMibTCPRow row in TcpPortList.Table)
                {
                    if (i == row.Port)
                    {
                        portAvailable = false;
                        break;
                    }
                }
                if (portAvailable)
                {
                    if (NetHelper.GetIsTcpPortAvailable(i))
                    {
                        freePortList[count] = i;
                        ++count;
                        Logging.Info("TCPHelper.GetFreePort GetIsTcpPortAvailable true,port=" + i.ToString());
                    }
                    else
                    {
                        Logging.Info("TCPHelper.GetFreePort GetIsTcpPortAvailable false,port=" + i.ToString());
                    }
                }

                // The array always has portCount entries, so if the range runs out first, the
                // unfilled slots stay 0.
                if (count == portCount)
                {
                    break;
                }
            }

            return freePortList;
        }
        /// <summary>
        /// return a list contains currently used tcp port.
        /// </summary>
        /// <returns></returns>
        private static TCPMibTCPTable GetTcpPortList()
        {
            byte[] SrcBuffer = new byte[20000];
            int BufferLen = 20000;
            // A nonzero return, such as for a buffer that is too small, triggers one retry with
            // the size written back to BufferLen. A second failure yields an empty table with zero
            // entries and a null Table.
            int ReturnValue = TCPInvokeMethods.GetTcpTable(SrcBuffer, out BufferLen, true);
            if (ReturnValue != 0)
            {
                SrcBuffer = new byte[BufferLen];
                ReturnValue = TCPInvokeMethods.GetTcpTable(SrcBuffer, out BufferLen, true);
                if (ReturnValue != 0)
                {
                    return new TCPMibTCPTable();
                }
            }
            TCPMibTCPTable CurEntryTable = new TCPMibTCPTable();
            int offset = 0;
            CurEntryTable.DwNumEntries = BitConverter.ToInt32(SrcBuffer, offset);
            offset += 4;
            CurEntryTable.Table = new TCPMibTCPRow[CurEntryTable.DwNumEntries];
            for (int Count = 0; Count < CurEntryTable.DwNumEntries; Count++)
            {
                // Each 20-byte row holds state, local address, local port, remote address and
                // remote port as four-byte fields; skipping 8 bytes reaches the local port.
                offset += 8;
                // The local port is in network byte order, so the first byte is the high byte;
                // e.g. bytes 0x1F 0x41 give port 8001. The upper two bytes are undefined.
                int Port = (SrcBuffer[offset] << 8) + SrcBuffer[offset + 1];
                CurEntryTable.Table[Count].Port = Port;
                // Skips the rest of the row, which is 12 bytes: local port, remote address and
                // remote port.
                offset += 12;
            }

            return CurEntryTable;
        }
    }

    public class TCPInvokeMethods
    {
        /// <summary>
        /// Passing true for bOrder asks for the table sorted.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern int GetTcpTable(byte[] pTcpTable, out int pdwSize, bool bOrder);
    }
}
