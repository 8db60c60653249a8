/*
 * Provides an exporter whose save dialog filter offers .xml or all files, and which supplies no
 * option panel.
 */
using System.Windows.Forms;
using System.Data;

namespace SqlExport.Export.Adapters
{
	internal class Xml : Exporter
	{
		public override string FileFilter
		{
			get { return "XML Files (*.xml)|*.xml|All Files (*.*)|*.*"; }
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
