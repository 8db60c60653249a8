/*
 * Provides an exporter whose save dialog filter offers .xls or all files, and which supplies no
 * option panel.
 */
using System.Windows.Forms;
using System.Data;

namespace SqlExport.Export.Adapters
{
	internal class Excel : Exporter
	{
		public override string FileFilter
		{
			get { return "Excel Files (*.xls)|*.xls|All Files (*.*)|*.*"; }
		}

		public override Control GetOptionPanel()
		{
			return null;
		}

		public override void Export(DataTable data, string filename)
		{
		}
	}
}
