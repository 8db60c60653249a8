/*
 * Checks the encoding choice on the panel a fresh Csv exporter returns: its one combo box lists
 * encodings sorted by name ignoring case, and TextEncoding starts at the default encoding.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SqlExport.Export.Adapters;
using Xunit;

namespace SqlExport.Export.Tests
{
	public class CsvOptionPanelTests
	{
		[Fact]
		public void PanelListsEncodingsByNameAndSelectsThemByName()
		{
			CsvOptionPanel panel = (CsvOptionPanel)new Csv().GetOptionPanel();
			ComboBox list = panel.Controls.OfType<ComboBox>().Single();
			string[] names = list.Items.Cast<object>().Select(item => item.ToString()).ToArray();
			Assert.Equal(names.OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase), names);

			Assert.Equal(Encoding.Default.WebName, panel.TextEncoding, ignoreCase: true);

			panel.TextEncoding = "UTF-8";
			// A name set in upper case reads back as the lowercase web name, while the combo box
			// shows the display name.
			Assert.Equal("utf-8", panel.TextEncoding);
			Assert.Equal("Unicode (UTF-8)", list.Text);

			Assert.Throws<InvalidOperationException>(() => panel.TextEncoding = "no-such-encoding");
		}
	}
}
