using System.Collections.Generic;

namespace Wellemex.App.Editor.Args
{
	/// <summary>
	/// The command-line options every editor accepts. EditorApplication.OnStartup and
	/// AppConfigurationService.SetFromArgs read them by index, so the order must not change.
	/// </summary>
	public static class EditorArgs
	{
		public static IList<CliOption> Args
		{
			get
			{
				return new List<CliOption>() // WARNING - Order must be consistent with CliOp and the indexes read in EditorApplication.OnStartup!
				{
					new CliOption("app", "app"),                                    // 0: registry application name
					new CliOption("cfg", "config"),                                 // 1: key=value configuration file
					new CliOption("theme", "theme"),                                // 2
					new CliOption("accent", "accent"),                              // 3
					new CliOption("lang", "language"),                              // 4: es, en, pt, fr, hu
					new CliOption("bg", "background"),                              // 5: canvas clear colour
					new CliOption("out", "output_folder"),                          // 6: fixed output folder of the save dialogs
					new CliOption("ro", "read_only", multipleValues: true),         // 7: read-only model files
					new CliOption("reserved", "reserved"),                          // 8: read by nobody; keeps the later indexes
					new CliOption("lock_open", "lock_file_open", false),            // 9
					new CliOption("free_out", "free_output_folder", false),         // 10: saving outside the fixed folder allowed
					new CliOption("save_log", "save_log"),                          // 11: file logging every save
					new CliOption("save_log_last", "save_log_last_only", false),    // 12
					new CliOption("pipe", "pipe"),                                  // 13: host pipe name
					new CliOption("ws", "websocket_port"),                          // 14
					new CliOption("skip_wnd", "skip_main_window", false),           // 15: start hidden
				};
			}
		}
	}
}
