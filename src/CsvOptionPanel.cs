/*
 * Windows Forms panel that collects two CSV export settings: whether to include field names and
 * which text encoding to use. The constructor builds the controls, fills the drop-down with
 * wrapped, sorted encodings reported by the runtime, and then selects the system default. Both
 * settings are exposed as properties marked ExportOption that read and write the controls
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SqlExport.Shared;
using System.Text;

namespace SqlExport.Export.Adapters
{
	public class CsvOptionPanel : System.Windows.Forms.UserControl
	{
		#region UI Controls
		private System.Windows.Forms.CheckBox chkHeaders;
		#endregion
		private System.Windows.Forms.Label lblTextEncoding;
		private System.Windows.Forms.ComboBox ddlTextEncoding;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Release all managed/unmanaged resources in the base class
			base.Dispose(disposing);
		}
		//UserControl overrides dispose to clean up the component list.
		private System.ComponentModel.IContainer components = null;
		#region UI Controls
			
		
		private void InitializeComponent()
		{
			chkHeaders = new System.Windows.Forms.CheckBox();
			lblTextEncoding = new System.Windows.Forms.Label();
			ddlTextEncoding = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			//
			// chkHeaders
			//
			chkHeaders.AutoSize = true;
			chkHeaders.BackColor = System.Drawing.SystemColors.Control;
			chkHeaders.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			chkHeaders.Cursor = System.Windows.Forms.Cursors.Default;
			chkHeaders.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			chkHeaders.ForeColor = System.Drawing.SystemColors.ControlText;
			chkHeaders.Location = new System.Drawing.Point(3, 3);
			chkHeaders.Name = "chkHeaders";
			chkHeaders.RightToLeft = System.Windows.Forms.RightToLeft.No;
			chkHeaders.Size = new System.Drawing.Size(118, 18);
			chkHeaders.TabIndex = 15;
			chkHeaders.Text = "Include field names";
			chkHeaders.UseVisualStyleBackColor = false;
			//
			// lblTextEncoding
			//
			lblTextEncoding.AutoSize = true;
			lblTextEncoding.Location = new System.Drawing.Point(3, 30);
			lblTextEncoding.Name = "lblTextEncoding";
			lblTextEncoding.Size = new System.Drawing.Size(75, 13);
			lblTextEncoding.TabIndex = 20;
			lblTextEncoding.Text = "Text encoding";
			//
			// ddlTextEncoding
			//
			ddlTextEncoding.BackColor = System.Drawing.SystemColors.Window;
			ddlTextEncoding.Cursor = System.Windows.Forms.Cursors.Default;
			ddlTextEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ddlTextEncoding.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			ddlTextEncoding.ForeColor = System.Drawing.SystemColors.WindowText;
			ddlTextEncoding.ItemHeight = 14;
			ddlTextEncoding.Location = new System.Drawing.Point(84, 27);
			ddlTextEncoding.Name = "ddlTextEncoding";
			ddlTextEncoding.RightToLeft = System.Windows.Forms.RightToLeft.No;
			ddlTextEncoding.Size = new System.Drawing.Size(151, 22);
			ddlTextEncoding.TabIndex = 19;
			//
			// CsvOptionPanel
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(lblTextEncoding);
			this.Controls.Add(ddlTextEncoding);
			this.Controls.Add(chkHeaders);
			this.Name = "CsvOptionPanel";
			this.Size = new System.Drawing.Size(241, 56);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public CsvOptionPanel()
		{
			InitializeComponent();
			this.ddlTextEncoding.Items.Clear();
			List<EncodingInfoWrapper> encodings = new List<EncodingInfoWrapper>();
			foreach (EncodingInfo encodingInfo in Encoding.GetEncodings())
			{
				encodings.Add(new EncodingInfoWrapper(encodingInfo));
			}
			encodings.Sort();
			this.ddlTextEncoding.Items.AddRange(encodings.ToArray());
			// This must run after the list is filled, because setting the text only selects an
			// item that is already present.
			this.TextEncoding = Encoding.Default.WebName;
		}

		#region UI Properties

		[ExportOption]
		public bool ExportHeaders
		{
			get { return chkHeaders.Checked; }
			set { chkHeaders.Checked = value; }
		}
		
		[ExportOption()]
		public string TextEncoding
		{
			get { return (string)(this.ddlTextEncoding.SelectedItem as EncodingInfoWrapper); }
			set
			{
				// A name the platform cannot resolve becomes Encoding.Default, so some item's
				// display name is still targeted.
				this.ddlTextEncoding.Text = this.GetEncoding((EncodingInfoWrapper)value).EncodingName;
			}
		}
		internal Encoding GetEncoding(EncodingInfoWrapper textEncoding)
		{
			try
			{
				// Encoding.GetEncoding throws ArgumentException when the platform does not support
				// the name.
				return Encoding.GetEncoding(textEncoding.Name);
			}
			catch (ArgumentException)
			{
				return Encoding.Default;
			}
		}
		#endregion
	}
}
