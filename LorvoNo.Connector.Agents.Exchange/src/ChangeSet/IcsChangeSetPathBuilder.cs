using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Collections.Concurrent;

namespace LorvoNo.Connector.Agents.Exchange.ChangeSet
{
	public static class IcsChangeSetPathBuilder
	{
		/// <summary>
		/// Builds the state file directory path.
		/// </summary>
		/// <returns>The state file directory path.</returns>
		public static string BuildStateFileDirectory()
		{
			string baseDirectory = ConfigurationPathHelper.GetPath();
			string stateDirectory = Path.Combine(baseDirectory, "ICS");

			if (!Directory.Exists(stateDirectory))
			{
				try
				{
					Directory.CreateDirectory(stateDirectory);
				}
				catch
				{
					stateDirectory = baseDirectory;
				}
			}

			return stateDirectory;
		}

		/// <summary>
		/// Prefix shared by every state file of one user, e.g. user 26 gives "ics.state.0000001a.";
		/// also used as the search pattern.
		/// </summary>
		public static string BuildStateFileNamePortion(int userId)
		{
			return "ics.state." + userId.ToString("x08") + ".";
		}

		/// <summary>
		/// Builds the state file name.
		/// </summary>
		/// <param name="userId">The user id.</param>
		/// <returns>The state file name.</returns>
		public static string BuildStateFileName(int userId)
		{
			return Path.Combine(BuildStateFileDirectory(), BuildStateFileNamePortion(userId));
		}

		/// <summary>
		/// Builds the state file name.
		/// </summary>
		/// <param name="userId">The user id.</param>
		/// <param name="folderType">The folder type.</param>
		/// <returns>The state file name.</returns>
		public static string BuildStateFileName(int userId, int folderType)
		{
			return BuildStateFileName(userId) + folderType.ToString("x02");
		}

		/// <summary>
		/// Any I/O error is reported as no state files.
		/// </summary>
		public static bool HasStateFiles(int userId)
		{
			string stateDirectory = BuildStateFileDirectory();

			try
			{
				return Directory.GetFiles(stateDirectory, BuildStateFileNamePortion(userId) + "*").Length > 0;
			}
			catch{}

			return false;
		}

		/// <summary>
		/// Errors are swallowed; on failure some files may remain.
		/// </summary>
		public static void DeleteStateFiles(int userId)
		{
			string stateDirectory = BuildStateFileDirectory();

			try
			{
				List<string> files = new List<string>();

				foreach (var file in Directory.GetFiles(stateDirectory, BuildStateFileNamePortion(userId) + "*"))
				{
					files.Add(file);
				}

				foreach (var file in files)
				{
					// GetFiles already returns full paths, so Combine returns them unchanged.
					File.Delete(Path.Combine(stateDirectory, file));
				}
			}
			catch{}
		}
	}
}
