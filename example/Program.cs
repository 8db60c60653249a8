using System;
using System.Data;
using SqlExport.Export.Adapters;

namespace SqlExport.Example
{
	/// <summary>
	/// Does a host's part: exports the first table of a DataSet XML file as CSV.
	/// Arguments: input XML, output CSV, [encoding name], [headers: true or false].
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			DataSet dataSet = new DataSet();
			dataSet.ReadXml(args[0]);

			Csv csv = new Csv();
			CsvOptionPanel panel = (CsvOptionPanel)csv.GetOptionPanel();
			if (args.Length > 2)
				panel.TextEncoding = args[2];
			if (args.Length > 3)
				panel.ExportHeaders = bool.Parse(args[3]);

			csv.Export(dataSet.Tables[0], args[1]);
			Console.WriteLine("{0} ({1} rows)", csv.Status, csv.Maximum);
		}
	}
}
