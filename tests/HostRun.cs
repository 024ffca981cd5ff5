using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host (example) as a user would: the script's lines on its standard input, what it printed back.
/// </summary>
public static class HostRun {
	public static string NewPrefs() {
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	}

	/// <summary>A prefs file holding these keys and values (key, value, ...), the daily reward already taken today.</summary>
	public static string Prefs(params string[] pairs) {
		var prefs = new Dictionary<string, string> { { "dailyRewardDate", DateTime.Now.ToString(CultureInfo.InvariantCulture) } };
		for (int i = 0; i < pairs.Length; i += 2) prefs[pairs[i]] = pairs[i + 1];
		var file = NewPrefs();
		File.WriteAllText(file, JsonConvert.SerializeObject(prefs));
		return file;
	}

	/// <summary>What each `look` printed, in order.</summary>
	public static string[] Looks(string output) {
		return output.Replace("\r", "").Split("> look\n").Skip(1).Select(part => part.Split("\n> ")[0]).ToArray();
	}

	public static int Count(string text, string part) {
		return Regex.Matches(text, Regex.Escape(part)).Count;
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
