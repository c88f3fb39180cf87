using System;
using System.Net;
using System.Web;
using System.Text;
using Interop.QBFC13;
using Newtonsoft.Json.Linq;
using Microsoft.CSharp.RuntimeBinder;
using System.Dynamic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        public static class Http
        {
            public static string Post(string uri, string pairs)
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.UploadString(uri, pairs);
                }
            }

        }

        private void SetinvoicePeriod(DateTime activityDate, int timesheetFrequency, int lastDayOfWeek, DateTime biWeeklyDate)
        {
            invoiceStartDate = null;
            invoiceEndDate = null;

            switch (timesheetFrequency)
            {
                case 1: //"Weekly")
                    Int32 dayNum = Convert.ToInt32(activityDate.DayOfWeek);
                    if (dayNum < lastDayOfWeek)
                        invoiceEndDate = activityDate.AddDays(lastDayOfWeek - dayNum);
                    else if (dayNum > lastDayOfWeek)
                        invoiceEndDate = activityDate.AddDays(7 - (dayNum - lastDayOfWeek));
                    else
                        invoiceEndDate = activityDate;

                    invoiceStartDate = invoiceEndDate.Value.AddDays(-6);
                    break;
                case 2: //"Semi-Monthly":
                    if (activityDate.Day <= 15)
                    {
                        invoiceStartDate = new DateTime(activityDate.Year, activityDate.Month, 1);
                        invoiceEndDate = invoiceStartDate.Value.AddDays(14);
                    }
                    else
                    {
                        invoiceStartDate = new DateTime(activityDate.Year, activityDate.Month, 16);
                        invoiceEndDate = invoiceStartDate.Value.AddMonths(1);
                        invoiceEndDate = invoiceEndDate.Value.AddDays(-16);
                    }
                    break;
                default:
                    double dblResult = ((biWeeklyDate.AddDays(13) - activityDate).TotalDays) % 14;
                    if (dblResult != 0)
                    {
                        if (dblResult < 0)
                            invoiceEndDate = activityDate.AddDays(14 + dblResult);
                        else
                            invoiceEndDate = activityDate.AddDays(dblResult);
                    }
                    else
                        invoiceEndDate = activityDate;

                    invoiceStartDate = invoiceEndDate.Value.AddDays(-13);
                    break;

            }
        }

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

        #region Windows Form Designer generated code


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbSyncProgressBar = new System.Windows.Forms.ProgressBar();
            this.lblSyncing = new System.Windows.Forms.Label();
            this.lblSyncNumber = new System.Windows.Forms.Label();
            this.lblSuccess = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbSyncProgressBar
            // 
            this.pbSyncProgressBar.Location = new System.Drawing.Point(12, 39);
            this.pbSyncProgressBar.Name = "pbSyncProgressBar";
            this.pbSyncProgressBar.Size = new System.Drawing.Size(436, 23);
            this.pbSyncProgressBar.TabIndex = 3;
            // 
            // lblSyncing
            // 
            this.lblSyncing.AccessibleDescription = "vis";
            this.lblSyncing.AutoSize = true;
            this.lblSyncing.Location = new System.Drawing.Point(10, 20);
            this.lblSyncing.Name = "lblSyncing";
            this.lblSyncing.Size = new System.Drawing.Size(10, 13);
            this.lblSyncing.TabIndex = 4;
            this.lblSyncing.Text = ".";
            // 
            // lblSyncNumber
            // 
            this.lblSyncNumber.AutoSize = true;
            this.lblSyncNumber.Location = new System.Drawing.Point(420, 20);
            this.lblSyncNumber.Name = "lblSyncNumber";
            this.lblSyncNumber.Size = new System.Drawing.Size(28, 13);
            this.lblSyncNumber.TabIndex = 5;
            this.lblSyncNumber.Text = "_of_";
            // 
            // lblSuccess
            // 
            this.lblSuccess.AutoSize = true;
            this.lblSuccess.Location = new System.Drawing.Point(12, 72);
            this.lblSuccess.Name = "lblSuccess";
            this.lblSuccess.Size = new System.Drawing.Size(46, 13);
            this.lblSuccess.TabIndex = 6;
            this.lblSuccess.Text = "success";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(461, 103);
            this.Controls.Add(this.lblSuccess);
            this.Controls.Add(this.lblSyncNumber);
            this.Controls.Add(this.lblSyncing);
            this.Controls.Add(this.pbSyncProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WelbeVio - QuickBooks Sync Tool";
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
