using System.ComponentModel;

namespace JALLELIX.ESign.WinControls
{
    public partial class SignatureVerification
    {
        #region Designer Generated Code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer spc_Main;
        private BorderPanel borderPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TreeView trv_Signers;
        private System.Windows.Forms.Label lbl_CommonName;
        private System.Windows.Forms.PictureBox ptb_Result;
        private System.Windows.Forms.Label lbl_Type;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lbl_Date;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbl_Message;
        private System.Windows.Forms.LinkLabel lbl_Detail;
        private System.Windows.Forms.Panel pnl_EGüvenAdv;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox ptb_EGuvenLogo;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.spc_Main = new System.Windows.Forms.SplitContainer();
            this.borderPanel1 = new JALLELIX.ESign.WinControls.BorderPanel();
            this.trv_Signers = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
            this.pnl_EGüvenAdv = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.lbl_Detail = new System.Windows.Forms.LinkLabel();
            this.lbl_Message = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbl_Type = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lbl_Date = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ptb_Result = new System.Windows.Forms.PictureBox();
            this.lbl_CommonName = new System.Windows.Forms.Label();
            this.ptb_EGuvenLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.spc_Main.Panel1.SuspendLayout();
            this.spc_Main.Panel2.SuspendLayout();
            this.spc_Main.SuspendLayout();
            this.borderPanel1.SuspendLayout();
            this.pnl_EGüvenAdv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Result)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_EGuvenLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // spc_Main
            // 
            this.spc_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spc_Main.IsSplitterFixed = true;
            this.spc_Main.Location = new System.Drawing.Point(0, 0);
            this.spc_Main.Name = "spc_Main";
            // 
            // spc_Main.Panel1
            // 
            this.spc_Main.Panel1.Controls.Add(this.borderPanel1);
            this.spc_Main.Panel1.Padding = new System.Windows.Forms.Padding(8, 20, 5, 20);
            // 
            // spc_Main.Panel2
            // 
            this.spc_Main.Panel2.Controls.Add(this.pnl_EGüvenAdv);
            this.spc_Main.Panel2.Controls.Add(this.lbl_Detail);
            this.spc_Main.Panel2.Controls.Add(this.lbl_Message);
            this.spc_Main.Panel2.Controls.Add(this.label2);
            this.spc_Main.Panel2.Controls.Add(this.lbl_Type);
            this.spc_Main.Panel2.Controls.Add(this.label6);
            this.spc_Main.Panel2.Controls.Add(this.lbl_Date);
            this.spc_Main.Panel2.Controls.Add(this.label4);
            this.spc_Main.Panel2.Controls.Add(this.ptb_Result);
            this.spc_Main.Panel2.Controls.Add(this.lbl_CommonName);
            this.spc_Main.Size = new System.Drawing.Size(509, 265);
            this.spc_Main.SplitterDistance = 155;
            this.spc_Main.TabIndex = 0;
            // 
            // borderPanel1
            // 
            this.borderPanel1.BorderColor = System.Drawing.Color.Black;
            this.borderPanel1.Controls.Add(this.trv_Signers);
            this.borderPanel1.Controls.Add(this.label1);
            this.borderPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderPanel1.DrawBorder = false;
            this.borderPanel1.Location = new System.Drawing.Point(8, 20);
            this.borderPanel1.Name = "borderPanel1";
            this.borderPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.borderPanel1.Size = new System.Drawing.Size(142, 225);
            this.borderPanel1.TabIndex = 0;
            // 
            // trv_Signers
            // 
            this.trv_Signers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trv_Signers.HideSelection = false;
            this.trv_Signers.Location = new System.Drawing.Point(1, 24);
            this.trv_Signers.Name = "trv_Signers";
            this.trv_Signers.ShowNodeToolTips = true;
            this.trv_Signers.Size = new System.Drawing.Size(140, 200);
            this.trv_Signers.TabIndex = 1;
            this.trv_Signers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Signature_AfterSelect);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(1, 1);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_Signers");
            this.label1.Size = new System.Drawing.Size(140, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Signers";
            // 
            // pnl_EGüvenAdv
            // 
            this.pnl_EGüvenAdv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_EGüvenAdv.Controls.Add(this.label3);
            this.pnl_EGüvenAdv.Controls.Add(this.ptb_EGuvenLogo);
            this.pnl_EGüvenAdv.Location = new System.Drawing.Point(27, 216);
            this.pnl_EGüvenAdv.Name = "pnl_EGüvenAdv";
            this.pnl_EGüvenAdv.Size = new System.Drawing.Size(307, 29);
            this.pnl_EGüvenAdv.TabIndex = 13;
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Location = new System.Drawing.Point(90, 0);
            this.label3.Name = "label3";
            this.localization.SetResourceKey(this.label3, "Label_EGuvenAdvert");
            this.label3.Size = new System.Drawing.Size(217, 29);
            this.label3.TabIndex = 0;
            this.label3.Text = "This signature was created based on 5070 numbered Digital Signature Law by using " +
                "E-Güven certificate.";
            // 
            // lbl_Detail
            // 
            this.lbl_Detail.Location = new System.Drawing.Point(97, 89);
            this.lbl_Detail.Name = "lbl_Detail";
            this.localization.SetResourceKey(this.lbl_Detail, "Label_ClickForDetail");
            this.lbl_Detail.Size = new System.Drawing.Size(122, 23);
            this.lbl_Detail.TabIndex = 12;
            this.lbl_Detail.TabStop = true;
            this.lbl_Detail.Text = "Click For Detail";
            this.lbl_Detail.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbl_Detail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Detail_LinkClicked);
            // 
            // lbl_Message
            // 
            this.lbl_Message.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Message.AutoEllipsis = true;
            this.lbl_Message.Location = new System.Drawing.Point(118, 168);
            this.lbl_Message.Name = "lbl_Message";
            this.localization.SetResourceKey(this.lbl_Message, null);
            this.lbl_Message.Size = new System.Drawing.Size(216, 44);
            this.lbl_Message.TabIndex = 9;
            this.lbl_Message.Text = "[Status]";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 168);
            this.label2.Name = "label2";
            this.localization.SetResourceKey(this.label2, "Label_SignatureStatus");
            this.label2.Size = new System.Drawing.Size(88, 23);
            this.label2.TabIndex = 8;
            this.label2.Text = "Status :";
            // 
            // lbl_Type
            // 
            this.lbl_Type.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Type.AutoEllipsis = true;
            this.lbl_Type.Location = new System.Drawing.Point(118, 145);
            this.lbl_Type.Name = "lbl_Type";
            this.localization.SetResourceKey(this.lbl_Type, null);
            this.lbl_Type.Size = new System.Drawing.Size(172, 23);
            this.lbl_Type.TabIndex = 6;
            this.lbl_Type.Text = "[Type]";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(24, 145);
            this.label6.Name = "label6";
            this.localization.SetResourceKey(this.label6, "Label_SignatureType");
            this.label6.Size = new System.Drawing.Size(88, 23);
            this.label6.TabIndex = 5;
            this.label6.Text = "Signature Type :";
            // 
            // lbl_Date
            // 
            this.lbl_Date.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Date.AutoEllipsis = true;
            this.lbl_Date.Location = new System.Drawing.Point(118, 122);
            this.lbl_Date.Name = "lbl_Date";
            this.localization.SetResourceKey(this.lbl_Date, null);
            this.lbl_Date.Size = new System.Drawing.Size(172, 23);
            this.lbl_Date.TabIndex = 4;
            this.lbl_Date.Text = "[Date]";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(24, 122);
            this.label4.Name = "label4";
            this.localization.SetResourceKey(this.label4, "Label_SignatureDate");
            this.label4.Size = new System.Drawing.Size(88, 23);
            this.label4.TabIndex = 3;
            this.label4.Text = "Signature Date :";
            // 
            // ptb_Result
            // 
            this.ptb_Result.Location = new System.Drawing.Point(27, 44);
            this.ptb_Result.Name = "ptb_Result";
            this.ptb_Result.Size = new System.Drawing.Size(32, 32);
            this.ptb_Result.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ptb_Result.TabIndex = 1;
            this.ptb_Result.TabStop = false;
            // 
            // lbl_CommonName
            // 
            this.lbl_CommonName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_CommonName.AutoEllipsis = true;
            this.lbl_CommonName.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.lbl_CommonName.Location = new System.Drawing.Point(65, 44);
            this.lbl_CommonName.Name = "lbl_CommonName";
            this.localization.SetResourceKey(this.lbl_CommonName, null);
            this.lbl_CommonName.Size = new System.Drawing.Size(269, 40);
            this.lbl_CommonName.TabIndex = 0;
            this.lbl_CommonName.TabStop = true;
            this.lbl_CommonName.Text = "[Common Name]";
            // 
            // ptb_EGuvenLogo
            // 
            this.ptb_EGuvenLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ptb_EGuvenLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.ptb_EGuvenLogo.Location = new System.Drawing.Point(0, 0);
            this.ptb_EGuvenLogo.Name = "ptb_EGuvenLogo";
            this.ptb_EGuvenLogo.Size = new System.Drawing.Size(90, 29);
            this.ptb_EGuvenLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ptb_EGuvenLogo.TabIndex = 1;
            this.ptb_EGuvenLogo.TabStop = false;
            this.ptb_EGuvenLogo.Click += new System.EventHandler(this.EGuvenLogo_Click);
            // 
            // SignatureVerification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.spc_Main);
            this.Name = "SignatureVerification";
            this.Size = new System.Drawing.Size(509, 265);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.spc_Main.Panel1.ResumeLayout(false);
            this.spc_Main.Panel2.ResumeLayout(false);
            this.spc_Main.ResumeLayout(false);
            this.borderPanel1.ResumeLayout(false);
            this.pnl_EGüvenAdv.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Result)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_EGuvenLogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
