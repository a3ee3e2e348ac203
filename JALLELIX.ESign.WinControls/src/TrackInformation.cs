/*
 * A WinForms user control that shows a signature's tracking number as a GUID in a read-only box,
 * next to an editable note. LoadTrack fills both boxes from signed data. GetTrackData turns the
 * current values back into encoded attribute bytes, and makes up a new GUID when the number box
 * holds none.
 */
using System;
using System.Resources;
using System.ComponentModel ;
using System.Drawing ;
using System.Windows.Forms ;

namespace JALLELIX.ESign.WinControls
{
    /// <summary> 
    /// Shows and edits the tracking number and note of a signature.
    /// </summary>
    public class TrackInformation : JALLELIX.ESign.WinControls.UserControlBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TextBox txt_TrackNote;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_TrackNo;

        public TrackInformation()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public override string HelpPage
        {
            get
            {
                return "AboutTrackNumber.html";
            }
        }

        [DefaultValue((string)null)]
        public Guid? Number
        {
            get
            {
                // Text that is not a valid GUID is swallowed by the empty catch, so the getter
                // returns null instead of throwing. For example, "abc" yields null.
                if(!String.IsNullOrEmpty(txt_TrackNo.Text))
                {
                    Guid? guid = null;
                    try
                    {
                        guid = new Guid(txt_TrackNo.Text);
                    }
                    catch
                    { }
                    return guid;
                }
                else
                    return null;
            }
            set
            {
                // Clearing first means that assigning null leaves the box empty rather than
                // keeping the old number.
                txt_TrackNo.Text = string.Empty;
                if(value != null)
                {
                    // The number is stored in upper case. Guid parsing accepts either case, so
                    // reading it back gives the same value.
                    txt_TrackNo.Text = value.Value.ToString().ToUpperInvariant();
                }
            }
        }

        [DefaultValue("")]
        public string Note
        {
            get
            {
                return txt_TrackNote.Text;
            }
            set
            {
                txt_TrackNote.Text = value;
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                // Only the note box follows this setting; the number box stays read-only as set in
                // InitializeComponent.
                return txt_TrackNote.ReadOnly;
            }
            set
            {
                txt_TrackNote.ReadOnly = value;
            }
        }

        public byte[] GetTrackData()
        {
            // When the box is empty or unparsable, each call creates a different GUID. The new
            // GUID is not written back to the box.
            Guid guid = Number != null ? Number.Value : Guid.NewGuid();
            TrackAttribute track = new TrackAttribute(guid, Note);
            return track.Encode();
        }

        public void LoadTrack(SignedData signedData)
        {
            // Only the first signature carrying the track attribute is used. If no signature has
            // it, the current number and note stay unchanged.
            foreach (JALLELIX.ESign.Signature sigItem in signedData)
            {
                if (sigItem.Attributes.Contains(TrackAttribute.OID))
                {
                    byte[] trackAttrData = sigItem.Attributes[TrackAttribute.OID];
                    TrackAttribute track = TrackAttribute.Decode(trackAttrData);
                    this.Number = track.Number;
                    this.Note = track.Note;
                    break;
                }
            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only on an explicit dispose, not from a
            // finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txt_TrackNote = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_TrackNo = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // txt_TrackNote
            // 
            this.txt_TrackNote.Location = new System.Drawing.Point(112, 30);
            this.txt_TrackNote.MaxLength = 50;
            this.txt_TrackNote.Multiline = true;
            this.txt_TrackNote.Name = "txt_TrackNote";
            this.txt_TrackNote.Size = new System.Drawing.Size(224, 64);
            this.txt_TrackNote.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 30);
            this.label4.Name = "label4";
            this.localization.SetResourceKey(this.label4, "Label_Note");
            this.label4.Size = new System.Drawing.Size(100, 23);
            this.label4.TabIndex = 7;
            this.label4.Text = "Note :";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 4);
            this.label2.Name = "label2";
            this.localization.SetResourceKey(this.label2, "Label_TrackNo");
            this.label2.Size = new System.Drawing.Size(100, 23);
            this.label2.TabIndex = 6;
            this.label2.Text = "No :";
            // 
            // txt_TrackNo
            // 
            this.txt_TrackNo.Location = new System.Drawing.Point(112, 4);
            this.txt_TrackNo.Name = "txt_TrackNo";
            this.txt_TrackNo.ReadOnly = true;
            this.txt_TrackNo.Size = new System.Drawing.Size(224, 20);
            this.txt_TrackNo.TabIndex = 8;
            // 
            // TrackInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txt_TrackNote);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txt_TrackNo);
            this.Name = "TrackInformation";
            this.Size = new System.Drawing.Size(378, 98);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
