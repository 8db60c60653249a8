/*
 * Wraps an EncodingInfo for display in lists, showing its display name, sorting case-insensitively
 * by that name, and converting to and from the encoding's name.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Linq;

namespace SqlExport.Export.Adapters
{
	public class EncodingInfoWrapper : IComparable
	{
		private EncodingInfo _encodingInfo;

		public EncodingInfoWrapper(EncodingInfo encodingInfo)
		{
			_encodingInfo = encodingInfo;
		}

		public string Name
		{
			get { return _encodingInfo.Name; }
		}

		public string DisplayName
		{
			get { return _encodingInfo.GetEncoding().EncodingName; }
		}

		public int CodePage
		{
			get { return _encodingInfo.CodePage; }
		}

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// Matches the name case-insensitively against the available encodings, and First throws if
		/// none matches.
		/// </summary>
		public static implicit operator EncodingInfoWrapper(string value)
		{
			return new EncodingInfoWrapper(Encoding.GetEncodings().Where(e => string.Compare(e.Name, value, true) == 0).First());
		}

		public static implicit operator string(EncodingInfoWrapper value)
		{
			return value.Name;
		}

		/// <summary>
		/// Compares display names ignoring case, so sorted lists read alphabetically.
		/// </summary>
		public int CompareTo(object obj)
		{
			return string.Compare(this.ToString(), obj.ToString(), true);
		}
	}
}
