// Stand-in for the radar and PTZ camera hardware the product talks to: starts one stand-in
// device per command-line entry, each on its own 127.0.0.1 port.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        private const string Usage =
            "Usage: DeviceStandIn.exe --radar <port> <serial> <model> [--account <user>:<password>] [--camera <port> <serial> <model> [--account <user>:<password>]] [--schedule <id> <name> <days>/<HH:mm>-<HH:mm>] ...\n" +
            "Example: mono DeviceStandIn.exe --radar 8081 RADAR000001 STANDIN-RADAR --camera 8082 PTZ0000001 STANDIN-PTZ --schedule sched-3 Nights Mon,Tue,Wed,Thu,Fri,Sat,Sun/00:00-06:00\n" +
            "--account after a device makes it answer only requests that carry that account's credentials (401 with a Digest and a Basic challenge otherwise).\n" +
            "Schedules given replace the radars' default ones (sched-1 \"Office hours\" Mon-Fri 08:00-17:00, sched-2 \"Weekends\" Sat,Sun all day).";

        public static int Main(string[] args)
        {
            var devices = new List<StandInDevice>();
            var schedules = new List<RadarSchedule>();
            for (var i = 0; i < args.Length; i += 4)
            {
                if (args[i] == "--account" && devices.Count > 0 && i + 1 < args.Length && args[i + 1].Contains(":"))
                {
                    var account = args[i + 1].Split(new[] { ':' }, 2);
                    devices[devices.Count - 1].Account = new NetworkCredential(account[0], account[1]);
                    i -= 2;
                    continue;
                }

                if (i + 3 >= args.Length)
                {
                    Console.Error.WriteLine(Usage);
                    return 1;
                }

                if (args[i] == "--schedule")
                {
                    schedules.Add(RadarSchedule.Parse(args[i + 1], args[i + 2], args[i + 3]));
                    continue;
                }

                var port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                switch (args[i])
                {
                    case "--radar":
                        devices.Add(new StandInRadar(port, args[i + 2], args[i + 3]));
                        break;
                    case "--camera":
                        devices.Add(new StandInCamera(port, args[i + 2], args[i + 3]));
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 1;
                }
            }

            if (devices.Count == 0)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            foreach (var radar in devices.OfType<StandInRadar>().Where(r => schedules.Count > 0))
            {
                radar.Schedules.Clear();
                radar.Schedules.AddRange(schedules);
            }

            foreach (var device in devices)
            {
                device.Start();
                Console.WriteLine("{0} {1} ({2}) listening on http://127.0.0.1:{3}/{4}", device.GetType().Name, device.SerialNumber, device.Model, device.Port, device.Account != null ? " (account " + device.Account.UserName + ")" : string.Empty);
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            devices.ForEach(d => d.Stop());
            return 0;
        }
    }
}
