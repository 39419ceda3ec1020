/*
 * Makes the tool strip lay out this combo box at its current Width, at least 32, while keeping the
 * base class's preferred height.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Midevan.Sys.Common.UI
{
    /// <summary>
    /// ToolStripComboBox的扩展控件
    /// 主要用来解决下拉列表过长，并且项目显示区域过小的情况
    /// </summary>
    public class ToolStripComboBoxEx : ToolStripComboBox
    {
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size s = base.GetPreferredSize(constrainingSize);
            // For example, a Width of 20 is reported as 32.
            s.Width = Math.Max(this.Width, 32);
            return s;
        }
    }
}
