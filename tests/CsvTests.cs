/*
 * Each test builds a DataTable, sets options through the Csv panel, exports to a temporary file
 * via ExportLines and compares the lines read back; one test also checks that Excel and Xml give
 * no panel and write no file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using SqlExport.Export;
using SqlExport.Export.Adapters;
using Xunit;

// Under Mono two test classes that create controls at once crash libgdiplus.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SqlExport.Export.Tests
{
	public class CsvTests
	{
		[Fact]
		public void ExportWritesHeadersAndEncodesEachKindOfValue()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Grade", typeof(char));
			table.Rows.Add(1, "say \"hi\"\r\nbye", 'A');
			table.Rows.Add(2, DBNull.Value, 'B');
			Csv csv = new Csv();
			CsvOptionPanel panel = (CsvOptionPanel)csv.GetOptionPanel();
			panel.ExportHeaders = true;
			panel.TextEncoding = "utf-8";

			string[] lines = ExportLines(csv, table, Encoding.UTF8);

			// Strings and chars are quoted with inner quotes doubled and CR LF written as literal
			// \x0D\x0A text, ints are bare, and DBNull gives an empty field.
			Assert.Equal(new[] { "Id,Name,Grade", "1,\"say \"\"hi\"\"\\x0D\\x0Abye\",\"A\"", "2,,\"B\"" }, lines);
			Assert.Equal("Export complete", csv.Status);
			// Maximum counts the two data rows, not the header line.
			Assert.Equal(2, csv.Maximum);
		}

		[Fact]
		public void FreshExporterWritesJustTheRowsInTheDefaultEncoding()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Id", typeof(int));
			table.Rows.Add(7);

			// With no panel settings no header line is written, and the file reads back in
			// Encoding.Default.
			Assert.Equal(new[] { "7" }, ExportLines(new Csv(), table, Encoding.Default));
		}

		[Fact]
		public void ExportOfTwoSlicesKeepsRowOrderAndNonAsciiText()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Name", typeof(string));
			// 20001 rows, each name holding the non-ASCII é, so the export is written in more than
			// one slice.
			for (int i = 0; i <= 20000; i++)
				table.Rows.Add(i, "café" + i);
			Csv csv = new Csv();
			CsvOptionPanel panel = (CsvOptionPanel)csv.GetOptionPanel();
			panel.ExportHeaders = true;
			panel.TextEncoding = "windows-1252";

			string[] lines = ExportLines(csv, table, Encoding.GetEncoding(1252));

			Assert.Equal(new[] { "Id,Name" }.Concat(Enumerable.Range(0, 20001).Select(i => i + ",\"café" + i + "\"")), lines);
		}

		[Fact]
		public void HostGetsThePanelOfCsvAndNothingFromExcelOrXml()
		{
			Assert.IsType<CsvOptionPanel>(new Csv().GetOptionPanel());
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			foreach (Exporter exporter in new Exporter[] { new Excel(), new Xml() })
			{
				Assert.Null(exporter.GetOptionPanel());
				exporter.Export(new DataTable(), file);
				Assert.False(File.Exists(file));
			}
		}

		private static string[] ExportLines(Csv csv, DataTable table, Encoding encoding)
		{
			// GetTempFileName creates an empty file, so Export writes over an existing file;
			// finally deletes it even if Export or the read throws.
			string file = Path.GetTempFileName();
			try
			{
				csv.Export(table, file);
				return File.ReadAllLines(file, encoding);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
