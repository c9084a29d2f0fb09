// Stand-in for Firebase Analytics and Remote Config: events go to standard output; Remote Config answers the
// defaults that the code sets, and a fetch brings nothing new.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public readonly string Name;
		public readonly object Value;
		public Parameter(string name, string value) { Name = name; Value = value; }
		public override string ToString() => Name + "=" + Value;
	}

	public static class FirebaseAnalytics
	{
		public const string EventAppOpen = "app_open";
		public static void LogEvent(string name) { Write(name); }
		public static void LogEvent(string name, string parameterName, string parameterValue) { Write(name, new Parameter(parameterName, parameterValue)); }
		public static void LogEvent(string name, params Parameter[] parameters) { Write(name, parameters); }
		static void Write(string name, params Parameter[] parameters)
		{
			Console.WriteLine("[Analytics] " + name + (parameters.Length > 0 ? " " + string.Join(" ", parameters.Select(p => p.ToString())) : string.Empty));
		}
	}
}

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus { Success, Failure, Pending }
	public enum FetchFailureReason { Invalid }

	public class ConfigInfo
	{
		public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
		public FetchFailureReason LastFetchFailureReason { get; internal set; }
		public DateTime FetchTime { get; internal set; }
	}

	public struct ConfigValue
	{
		readonly object value;
		internal ConfigValue(object value) { this.value = value; }
		public string StringValue => value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Replace("True", "true").Replace("False", "false");
		public long LongValue => value is bool b ? (b ? 1 : 0) : long.TryParse(StringValue, out long l) ? l : (long)DoubleValue;
		public double DoubleValue => value is bool b ? (b ? 1 : 0) : double.TryParse(StringValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0;
		public bool BooleanValue => value is bool b ? b : StringValue == "true" || StringValue == "1";
	}

	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
		public static ConfigInfo Info { get; } = new ConfigInfo();
		public static void SetDefaults(IDictionary<string, object> values) { foreach (var p in values) defaults[p.Key] = p.Value; }
		public static ConfigValue GetValue(string key) => new ConfigValue(defaults.TryGetValue(key, out object v) ? v : null);
		/// <summary>
		/// Ignores cacheExpiration and contacts no server: the status becomes Success at once. In
		/// Firebase, the fetch finishes later and can fail.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			Info.LastFetchStatus = LastFetchStatus.Success;
			Info.FetchTime = DateTime.UtcNow;
			return Task.CompletedTask;
		}
		/// <summary>The fetch brings the same values as the defaults, so there is nothing new to activate.</summary>
		public static bool ActivateFetched() => false;
	}
}
