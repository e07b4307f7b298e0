/*
 * Builds paths for per-user ICS state files, and finds or deletes them. The files live in an ICS
 * folder under the configuration path, which is created when missing. Each name is a per-user
 * prefix, optionally followed by a folder type in hex. HasStateFiles and DeleteStateFiles match
 * that prefix with a wildcard and swallow any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LorvoNo.Connector.Exchange.MessagingApi.ChangeSet
{
	public static class IcsChangeSetPathBuilder
	{
		public static String BuildStateFileDirectory()
		{
			String configurationPath	= ConfigurationPathHelper.GetPath();
			String result				= System.IO.Path.Combine(configurationPath, "ICS");
			if (!Directory.Exists(result))
			{
				// if we are unable to create the directory, simply put the state file
				// into conenctor state configuration folder
			
				try
				{
					Directory.CreateDirectory(result);
				}
				catch 
				{
					// Falls back to the configuration folder itself, so callers still get a
					// directory path.
					result = configurationPath;
				}
			}

			return result;
		}

		public static String BuildStateFileNamePortion(Int32 userId)
		{
			// the format is ics.state.hex(userId).
			return "ics.state." + userId.ToString("x08") + ".";
		}

		public static string BuildStateFileName(Int32 userId)
		{
			return System.IO.Path.Combine(
				BuildStateFileDirectory(),
				BuildStateFileNamePortion(userId)
				);
		}

		public static string BuildStateFileName(Int32 userId, Int32 folderType)
		{
			// For user 255 and folder type 3, this yields ics.state.000000ff.03 in the state
			// directory.
			return BuildStateFileName(userId) + folderType.ToString("x02");
		}

		public static bool HasStateFiles(Int32 userId)
		{
			String directory	= BuildStateFileDirectory();
			try
			{
				String[] files	= Directory.GetFiles(directory, BuildStateFileNamePortion(userId) + "*");
				return files.Length > 0;
			}
			catch { }
			return false;
		}

		public static void DeleteStateFiles(Int32 userId)
		{
			String directory = BuildStateFileDirectory();
			try
			{
				List<String> files			= new List<string>();
				String[]     temp           = Directory.GetFiles(directory, BuildStateFileNamePortion(userId) + "*");
				foreach (String item in temp)
				{
					files.Add(item);
				}

				foreach (String item in files)
				{
					// GetFiles returns full paths, and Combine with a rooted second path returns
					// that path unchanged.
					File.Delete(System.IO.Path.Combine(directory, item));
				}
			}
			catch { }
		}
	}
}
