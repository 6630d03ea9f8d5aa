// Example: connects RFIDControl to a reader over LAN, prints each ResponseRFID event, runs
// GetROMVersion, UHF_InventoryCmd and UHF_Read of the EPC bank, and disconnects.
// Usage: ReaderExample.exe [host] [port]   (defaults 127.0.0.1 9004)
using System;
using UTRSDKV1PC;

namespace ReaderExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 9004;

            RFIDControl rfid = new RFIDControl();
            rfid.ResponseRFID += (sender, e) => Console.WriteLine("{0} text={1} EPC={2} data={3}",
                e.SendCommand, e.TextData, BitConverter.ToString(e.EPC ?? new byte[0]), BitConverter.ToString(e.MemBankData ?? new byte[0]));

            if (rfid.Connect(host, port) == false)
            {
                Console.WriteLine("could not connect to " + host + ":" + port);
                return 1;
            }
            Console.WriteLine("GetROMVersion returned " + rfid.GetROMVersion());
            Console.WriteLine("UHF_InventoryCmd returned " + rfid.UHF_InventoryCmd());
            Console.WriteLine("UHF_Read returned " + rfid.UHF_Read(UHF_MemBank.EPC, 0, 8));
            rfid.Disconnect();
            rfid.Dispose();
            return 0;
        }
    }
}
