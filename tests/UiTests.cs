/*
 * Tests three Windows Forms pieces by showing them and reading back their child controls. The
 * error page numbers the rows of a given DataTable. The static SplashScreen calls share one
 * window, and each new commentary replaces the last. The toolbar combo box keeps a set width but
 * never drops below a minimum.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Midevan.Sys.Common.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 窗体与控件（Xvfb 下）：错误列表、进度窗口、工具栏下拉框
    /// </summary>
    public class UiTests
    {
        [Fact]
        public void ErrorPage_NumbersTheRows()
        {
            // 列同 CheckImpl 的错误表
            DataTable table = new DataTable();
            // These five columns are what frmKzjQdErrorPage is given. The grid adds an Index
            // column of its own.
            foreach (string name in new string[] { "Project", "Catalog", "Cause", "Item", "Prompt" })
                table.Columns.Add(name);
            table.Rows.Add("工程一", "分部分项", "单价不一致", "010101001001", "请核对");
            table.Rows.Add("工程二", "措施项目", "缺少项目", "011701001001", "请补充");

            using (frmKzjQdErrorPage form = new frmKzjQdErrorPage(table))
            {
                form.Show();
                // DoEvents lets the form finish loading and fill the grid before it is read.
                Application.DoEvents();
                DataGridView grid = form.Controls.OfType<DataGridView>().Single();
                Assert.Equal(2, grid.Rows.Count);
                // Index holds 1-based row numbers as strings, not integers.
                Assert.Equal("1", grid.Rows[0].Cells["Index"].Value);
                Assert.Equal("2", grid.Rows[1].Cells["Index"].Value);
                Assert.Equal("缺少项目", grid.Rows[1].Cells["Cause"].Value);
                form.Close();
            }
        }

        [Fact]
        public void SplashScreen_ShowsTheGivenTextOnOneWindow()
        {
            // These are static calls with no window handle. The test then finds the single
            // SplashScreen among the open forms.
            SplashScreen.SetTitleString("正在合并文件");
            SplashScreen.SetCommentaryString("验证措施项目清单");
            SplashScreen.SetCommentaryString("验证材料暂估价格");

            SplashScreen splash = Application.OpenForms.OfType<SplashScreen>().Single();
            try
            {
                Assert.True(splash.Visible);
                string[] texts = splash.Controls.OfType<Label>().Select(l => l.Text).ToArray();
                Assert.Contains("正在合并文件", texts);
                Assert.Contains("验证材料暂估价格", texts);
                // The second commentary call replaced the first one's text rather than adding a
                // label.
                Assert.DoesNotContain("验证措施项目清单", texts);
            }
            finally
            {
                // It is closed in finally so the static splash window does not stay open into
                // later tests.
                splash.Close();
            }
        }

        [Fact]
        public void ToolStripComboBoxEx_KeepsItsWidthWithFloor()
        {
            using (Form form = new Form())
            {
                ToolStrip toolStrip = new ToolStrip();
                ToolStripComboBoxEx combo = new ToolStripComboBoxEx();
                // An 80-character item would normally push the combo wider, so keeping 250 shows
                // the set width wins.
                combo.Items.Add(new string('项', 80));
                toolStrip.Items.Add(combo);
                form.Controls.Add(toolStrip);
                form.Show();

                combo.Width = 250;
                toolStrip.PerformLayout();
                Assert.Equal(250, combo.Width);

                combo.Width = 10;
                toolStrip.PerformLayout();
                // A requested width of 10 is raised to the floor of 32.
                Assert.Equal(32, combo.Width);
                form.Close();
            }
        }
    }
}
