using System.Windows.Forms;
using System.Data;

namespace SqlExport.Export
{
	/// <summary>
	/// Base of the export adapters: each writes a DataTable to a file and may offer an option panel.
	/// </summary>
	public abstract class Exporter
	{
		/// <summary>
		/// The file dialog filter for the files this exporter writes.
		/// </summary>
		public abstract string FileFilter { get; }

		/// <summary>
		/// Progress text, set by the exporter while it works.
		/// </summary>
		public string Status { get; protected set; }

		/// <summary>
		/// Progress maximum, set by the exporter to the number of rows it writes.
		/// </summary>
		public int Maximum { get; protected set; }

		/// <summary>
		/// The control that holds this exporter's options, or null.
		/// </summary>
		public abstract Control GetOptionPanel();

		/// <summary>
		/// Writes the table to the file.
		/// </summary>
		public abstract void Export(DataTable data, string filename);
	}
}
