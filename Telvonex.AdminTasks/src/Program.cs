/*
 * Command-line entry point that, given "/ul" followed by key|flag|path arguments, updates each
 * logger's settings and exits with 1 when there are no arguments, 2 on any exception, and 0
 * otherwise.
 */
using System;

using Telvonex.LoggerRegistryConfig;

namespace Telvonex.AdminTasks
{
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				System.Diagnostics.Trace.WriteLine("No arguments");
				Console.WriteLine("Usage");
				Console.WriteLine("AdminTasks /ul <key>|<enable(0/1)>|<logFilePath> [<key>|...]...");
				Environment.Exit(1);
				return;
			}

			try
			{
				if (args[0] == "/ul")
				{
					//update logging
					for (int i = 1; i < args.Length; i++)
					{
						var pars = args[i].Split('|');
						// Arguments that do not split into exactly three parts, such as "app|1",
						// are skipped silently.
						if (pars.Length == 3)
						{
							// Any flag other than "1" disables logging.
							var enable = pars[1] == "1";
							UpdateLogSettings(pars[0], enable, pars[2]);
						}
					}
				}
				//success
				Environment.Exit(0);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
				Environment.Exit(2);
			}
		}

		private static void UpdateLogSettings(string key, bool enable, string logFilePath)
		{
			Log.Init(key, key);
			// When disabling, the current log file is kept and the given path is ignored.
			Log.Settings = new LogSettings(enable ? logFilePath : Log.Settings.LogFile, enable);
		}
	}
}
