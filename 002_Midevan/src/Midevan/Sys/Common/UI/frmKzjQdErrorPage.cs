/*
 * Shows a table of check results in a fixed-size dialog grid, numbering the rows first. The
 * designer code binds six columns by DataPropertyName to Index, Project, Catalog, Item, Cause and
 * Prompt. The constructor adds and fills Index before binding the table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Midevan.Sys.Common.UI
{
    public class frmKzjQdErrorPage : Form
    {

        public frmKzjQdErrorPage(DataTable dataTable)
        {
            InitializeComponent();
            // This changes the caller's own table, so passing a table that already has an Index
            // column throws DuplicateNameException.
            dataTable.Columns.Add("Index");
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // Numbers start at 1 and are stored as strings, so three rows get 1, 2 and 3, and
                // an empty table gets none.
                dataTable.Rows[i]["Index"] = (i + 1).ToString();
            }
            this.ErrorGridView.DataSource = dataTable;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ErrorGridView = new System.Windows.Forms.DataGridView();
            this.errorIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCatalog = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Cause = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrompt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ErrorGridView
            // 
            this.ErrorGridView.AllowUserToAddRows = false;
            this.ErrorGridView.AllowUserToDeleteRows = false;
            this.ErrorGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ErrorGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ErrorGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.ErrorGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ErrorGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.errorIndex,
            this.colProject,
            this.colCatalog,
            this.colItem,
            this.Cause,
            this.colPrompt});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ErrorGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.ErrorGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ErrorGridView.GridColor = System.Drawing.SystemColors.Control;
            this.ErrorGridView.Location = new System.Drawing.Point(0, 0);
            this.ErrorGridView.Name = "ErrorGridView";
            this.ErrorGridView.RowHeadersVisible = false;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ErrorGridView.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.ErrorGridView.RowTemplate.Height = 23;
            this.ErrorGridView.Size = new System.Drawing.Size(825, 266);
            this.ErrorGridView.TabIndex = 0;
            // 
            // errorIndex
            // 
            this.errorIndex.DataPropertyName = "Index";
            this.errorIndex.HeaderText = "错误序号";
            this.errorIndex.Name = "Index";
            this.errorIndex.ReadOnly = true;
            this.errorIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.errorIndex.Width = 80;
            // 
            // colProject
            // 
            this.colProject.DataPropertyName = "Project";
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colProject.DefaultCellStyle = dataGridViewCellStyle4;
            this.colProject.HeaderText = "工程名称";
            this.colProject.Name = "colProject";
            this.colProject.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colProject.Width = 200;
            // 
            // colCatalog
            // 
            this.colCatalog.DataPropertyName = "Catalog";
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colCatalog.DefaultCellStyle = dataGridViewCellStyle5;
            this.colCatalog.HeaderText = "分类";
            this.colCatalog.Name = "colCatalog";
            this.colCatalog.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colItem
            // 
            this.colItem.DataPropertyName = "Item";
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colItem.DefaultCellStyle = dataGridViewCellStyle6;
            this.colItem.HeaderText = "项目";
            this.colItem.Name = "colItem";
            this.colItem.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Cause
            // 
            this.Cause.DataPropertyName = "Cause";
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Cause.DefaultCellStyle = dataGridViewCellStyle7;
            this.Cause.HeaderText = "错误内容";
            this.Cause.Name = "Cause";
            this.Cause.ReadOnly = true;
            this.Cause.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colPrompt
            // 
            this.colPrompt.DataPropertyName = "Prompt";
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colPrompt.DefaultCellStyle = dataGridViewCellStyle8;
            this.colPrompt.HeaderText = "错误提示";
            this.colPrompt.Name = "colPrompt";
            this.colPrompt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colPrompt.Width = 200;
            // 
            // frmKzjQdErrorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(825, 266);
            this.Controls.Add(this.ErrorGridView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmKzjQdErrorPage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制价清单检查错误";
            ((System.ComponentModel.ISupportInitialize)(this.ErrorGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView ErrorGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn errorIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProject;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCatalog;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn Cause;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrompt;

        private System.ComponentModel.IContainer components = null;
    }
}
