/*
 * Writes a DataTable as CSV, with an optional header row of column names, in the encoding chosen
 * on its option panel. Export splits the rows into one or two contiguous ranges and gives each to
 * a RowWriter on its own thread. The first writer appends to the target file and any other writes
 * to a temporary file. A shared start event holds every writer until all have opened their files.
 * After all signal completion, the temporary files are appended to the target in range order and
 * then deleted.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;

namespace SqlExport.Export.Adapters
{
	internal class Csv : Exporter
	{
		public override string FileFilter
		{
			get { return "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*"; }
		}

		private CsvOptionPanel _ctlOptions = new CsvOptionPanel();

		/// <summary>
		/// Recreates the panel if the field has been cleared, so a panel is always returned.
		/// </summary>
		public override Control GetOptionPanel()
		{
			if (_ctlOptions == null)
				_ctlOptions = new CsvOptionPanel();

			return _ctlOptions;
		}

		public override void Export(DataTable data, string filename)
		{
			Status = "Exporting data as CSV";
			Maximum = data.Rows.Count;

			// Tables of 20000 rows or more use two threads, and rows is each thread's share
			// rounded up, e.g. 25001 rows gives 12501 per thread.
			int threads = (data.Rows.Count < 20000) ? 1 : 2;
			RowWriter[] rowWriter = new RowWriter[threads];
			int rows = (int)Math.Ceiling((float)data.Rows.Count / threads);

			Encoding encoding = (_ctlOptions != null) ? _ctlOptions.GetEncoding(_ctlOptions.TextEncoding) : Encoding.Default;

			try
			{
				// Opening without append truncates any existing file, so the header comes first
				// and every row writer appends after it.
				using (StreamWriter writer = new StreamWriter(filename, false, encoding))
				{
					if (_ctlOptions != null && _ctlOptions.ExportHeaders)
					{
						for (int j = 0; j <= data.Columns.Count - 1; j++)
						{
							if (j != 0)
								writer.Write(',');
							writer.Write(data.Columns[j].ColumnName);
						}
						writer.WriteLine();
					}
				}

				ManualResetEvent threadStart = new ManualResetEvent(false);
				ManualResetEvent[] threadReady = new ManualResetEvent[threads];
				ManualResetEvent[] threadComplete = new ManualResetEvent[threads];

				for (int i = 0; i < threads; i++)
				{
					// Ranges are inclusive and the last is clamped to the row count: with 25001
					// rows thread 0 takes 0..12500 and thread 1 takes 12501..25000, while an empty
					// table gives 0..-1 and writes no rows.
					RowWriter rw = new RowWriter(data, rows * i, Math.Min(rows * (i + 1), data.Rows.Count) - 1, threadStart);

					// Only the first range goes straight to the target, so no two threads share a
					// file.
					if (i == 0)
						rw.Filename = filename;
					else
						rw.Filename = Path.GetTempFileName();

					threadReady[i] = rw.ThreadReady;
					threadComplete[i] = rw.ThreadComplete;

					new Thread(rw.WriteRows).Start(encoding);

					rowWriter[i] = rw;
				}

				// Releasing the writers only after each has opened its file lets them all start
				// together.
				WaitHandle.WaitAll(threadReady);
				threadStart.Set();
				WaitHandle.WaitAll(threadComplete);
				threadStart.Dispose();
				for (int i = 0; i < threads; i++)
				{
					threadReady[i].Dispose();
					threadComplete[i].Dispose();
				}

				// Appending the temp files in index order keeps the output in table row order.
				using (StreamWriter writer = new StreamWriter(filename, true, encoding))
				{
					for (int i = 1; i < threads; i++)
					{
						using (StreamReader reader = new StreamReader(rowWriter[i].Filename, encoding))
						{
							char[] buffer = new char[1024];

							int charsRead;

							while ((charsRead = reader.Read(buffer, 0, buffer.Length)) > 0)
							{
								writer.Write(buffer, 0, charsRead);
							}
						}
					}
				}
			}
			finally
			{
				// Index 0 is the target file itself, so the loop starts at 1.
				for (int i = 1; i < threads; i++)
				{
					if (rowWriter[i] != null && rowWriter[i].Filename != null && File.Exists(rowWriter[i].Filename))
						File.Delete(rowWriter[i].Filename);
				}
			}

			Status = "Export complete";
		}

		private class RowWriter
		{
			private int _startRow;
			private int _endRow;
			private DataTable _data;
			private string _filename;
			private ManualResetEvent _threadStart;
			private ManualResetEvent _threadReady;
			private ManualResetEvent _threadComplete;

			public RowWriter(DataTable data, int startRow, int endRow, ManualResetEvent threadStart)
			{
				_data = data;
				_startRow = startRow;
				_endRow = endRow;
				_threadStart = threadStart;
				_threadReady = new ManualResetEvent(false);
				_threadComplete = new ManualResetEvent(false);
			}

			public ManualResetEvent ThreadReady
			{
				get { return _threadReady; }
			}

			public ManualResetEvent ThreadComplete
			{
				get { return _threadComplete; }
			}

			public string Filename
			{
				get { return _filename; }
				set { _filename = value; }
			}

			/// <summary>
			/// A DBNull leaves an empty field, strings and chars are quoted and escaped, and other
			/// values are written in their default text form.
			/// </summary>
			public void WriteRows(object encoding)
			{
				using (StreamWriter writer = new StreamWriter(_filename, true, encoding as Encoding))
				{
					_threadReady.Set();
					_threadStart.WaitOne();

					for (int row = _startRow; row <= _endRow; row++)
					{
						for (int j = 0; j <= _data.Columns.Count - 1; j++)
						{
							if (j != 0)
								writer.Write(',');

							if (!(_data.Rows[row][j] is DBNull))
							{
								if (_data.Rows[row][j] is string || _data.Rows[row][j] is char)
								{
									writer.Write('"');
									writer.Write(EncodeString(_data.Rows[row][j].ToString()));
									writer.Write('"');
								}
								else
									writer.Write(_data.Rows[row][j]);
							}
						}

						writer.WriteLine();
					}
				}

				// The event is set after the writer is disposed, so the file is flushed and closed
				// before Export reads it.
				_threadComplete.Set();
			}

			/// <summary>
			/// Doubles embedded quotes and replaces CR and LF with \x plus two hex digits, e.g. a
			/// line feed (10) becomes \x0A, keeping each record on one line.
			/// </summary>
			private static string EncodeString(string value)
			{
				return Regex.Replace(value,
					@"[\""\r\n]",
					m =>
					{
						switch (m.Value[0])
						{
							case '\\':
								return @"\\";
							case '"':
								return "\"\"";
						}
						return @"\x" + ((int)m.Value[0]).ToString("X2");
					},
					RegexOptions.Compiled);
			}
		}
	}
}
