// Stand-in for the native MAPI wrapper LorvoNo.Exchange.Native: where and how the mailboxes live.
// Everything sits in files under one folder, so separate processes see the same mailboxes. The
// folder is the appSettings key "LorvoNo.Exchange.Native.StoreFolder", else the environment
// variable LORVONO_EXCHANGE_NATIVE_STORE, else <LocalApplicationData>/LorvoNo.Exchange.Native.
//   profiles.txt  one MAPI profile a line: name|password|store|provider (Exchange or PersonalStore);
//                 store is the GAL e-mail of the profile's mailbox, or a personal store's name.
//   gal.txt       the global address list, one entry a line: display name|e-mail (account)|SMTP;
//                 the account in hex digits (the synchronizer reads a linked account as hex).
//   stores/<guid>/<Calendar|Contacts|Tasks>/<counter>.item and changes.log, per store; made on
//                 first open. A change log line is "C|M|D counter": created, changed, deleted.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace LorvoNo.Connector.Exchange.Interface
{
	internal static class StoreFiles
	{
		public const string SettingKey = "LorvoNo.Exchange.Native.StoreFolder";
		public const string SettingVariable = "LORVONO_EXCHANGE_NATIVE_STORE";

		public static readonly string[] FolderNames = { "Calendar", "Contacts", "Tasks" };
		public static readonly string[] ContainerClasses = { "IPF.Appointment", "IPF.Contact", "IPF.Task" };

		public static string Root
		{
			get
			{
				string root = null;
				try { root = ConfigurationManager.AppSettings[SettingKey]; } catch (ConfigurationErrorsException) { }
				if (string.IsNullOrEmpty(root)) root = Environment.GetEnvironmentVariable(SettingVariable);
				if (string.IsNullOrEmpty(root))
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorvoNo.Exchange.Native");
				return root;
			}
		}

		/// <summary>Lines of a '|' separated file under the root; a missing file has none.</summary>
		public static List<string[]> ReadTable(string name)
		{
			string path = Path.Combine(Root, name);
			if (!File.Exists(path)) return new List<string[]>();
			return File.ReadAllLines(path).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
				.Select(l => l.Split('|').Select(p => p.Trim()).ToArray()).ToList();
		}

		public static AddressBookUser[] ReadGal()
		{
			return ReadTable("gal.txt").Where(l => l.Length >= 3)
				.Select(l => new AddressBookUser { Name = l[0], Email = l[1], SmtpEmail = l[2] }).ToArray();
		}

		/// <summary>A store's 16-byte guid, the same in every process for the same name.</summary>
		public static byte[] StoreGuid(string storeName)
		{
			using (MD5 md5 = MD5.Create())
				return md5.ComputeHash(Encoding.UTF8.GetBytes(storeName.ToLowerInvariant()));
		}

		/// <summary>
		/// Runs an action holding the store's lock file, which other processes wait for. The file is
		/// made exclusively and removed afterwards; one left over by a dead process lapses after 30 s.
		/// </summary>
		public static T Locked<T>(string storeDir, Func<T> action)
		{
			Directory.CreateDirectory(storeDir);
			string path = Path.Combine(storeDir, ".lock");
			for (int tries = 0; ; tries++)
			{
				try
				{
					new FileStream(path, FileMode.CreateNew, FileAccess.Write).Dispose();
				}
				catch (IOException)
				{
					if (File.Exists(path) && File.GetLastWriteTimeUtc(path) < DateTime.UtcNow.AddSeconds(-30)) File.Delete(path);
					if (tries > 400) throw new BackendException("Message store is locked: " + storeDir);
					Thread.Sleep(25);
					continue;
				}
				try
				{
					return action();
				}
				finally
				{
					File.Delete(path);
				}
			}
		}

		/// <summary>Takes the next number of the store's counter (items and change numbers).</summary>
		public static long NextCounter(string storeDir)
		{
			string path = Path.Combine(storeDir, "counter");
			long value = File.Exists(path) ? long.Parse(File.ReadAllText(path).Trim()) : 0x100;
			File.WriteAllText(path, (value + 1).ToString());
			return value;
		}

		public static void WriteCounter(byte[] buffer, int offset, long value, int length)
		{
			for (int i = length - 1; i >= 0; i--, value >>= 8)
				buffer[offset + i] = (byte)value;
		}

		public static long ReadCounter(byte[] buffer, int offset, int length)
		{
			long value = 0;
			for (int i = 0; i < length; i++)
				value = (value << 8) | buffer[offset + i];
			return value;
		}

		public static byte[] Concat(params byte[][] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}
	}
}
