// Replacement for KreisLibrary, the author's own utility library, which no registry serves.
// Written from its callers in SRNMainForm: only the members they call, each doing the real work,
// except GetIcon, which is a stand-in (see its comment).
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace KreisLibrary
{
	public static class Serialize
	{
		public static void XMLSerialize(Type type, object obj, string path)
		{
			using (StreamWriter writer = new StreamWriter(path))
			{
				new XmlSerializer(type).Serialize(writer, obj);
			}
		}

		public static object XMLDeserialize(Type type, string path)
		{
			using (StreamReader reader = new StreamReader(path))
			{
				return new XmlSerializer(type).Deserialize(reader);
			}
		}
	}

	public static class FileIO
	{
		/// <summary>
		/// -1 when nothing is at the path, 0 for a file, 1 for a folder.
		/// </summary>
		public static int IsFile(string path)
		{
			if (File.Exists(path))
				return 0;
			if (Directory.Exists(path))
				return 1;
			return -1;
		}

		public static bool HasString(string text, string part)
		{
			return text.Contains(part);
		}

		/// <summary>
		/// False when the name holds a character that can't be in a file name on this system.
		/// </summary>
		public static bool IsValidPath(string name)
		{
			return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}
	}

	public static class DialogKits
	{
		public static void ShowVersionInfo(Assembly assembly, string url, string text)
		{
			AssemblyName name = assembly.GetName();
			MessageBox.Show(name.Name + " " + name.Version + "\n" + url + "\n" + text, name.Name);
		}
	}

	/// <summary>
	/// Stand-in: the real one takes icon number index out of the Windows shell's DLL, which isn't
	/// on this system, so this one returns a blank placeholder image, 16x16 when small, else 32x32.
	/// </summary>
	public static class GetIcon
	{
		public static string WindowsShellDLL = "shell32.dll";

		public static Image GetIconDLL(string dll, bool small, int index)
		{
			int side = small ? 16 : 32;
			return new Bitmap(side, side);
		}
	}
}
