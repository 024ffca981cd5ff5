using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host (example) as a user would: the script's lines on its standard input, what it printed back.
/// </summary>
public static class HostRun {
	public static string NewPrefs() {
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	}

	public static string Run(string script, string prefsFile = null, Dictionary<string, string> env = null) {
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		info.Environment["PLAYERPREFS"] = prefsFile ?? NewPrefs();
		info.Environment["AD_CONFIG_URL"] = "http://127.0.0.1:1/ad_manager.php"; // no ad server unless a test starts one
		if (env != null) foreach (var pair in env) info.Environment[pair.Key] = pair.Value;
		using (var process = Process.Start(info)) {
			var output = process.StandardOutput.ReadToEndAsync();
			process.StandardInput.Write(script.Replace("\r", ""));
			process.StandardInput.Close();
			if (!process.WaitForExit(60000)) process.Kill();
			return output.Result;
		}
	}
}
