/*
 * A Windows Forms button that joins the IBaseControl scheme as a non-data control. It always
 * reports no data source ID and the None operation type. Its key and data source can be set, and
 * its value is its caption.
 */
using System;
using System.Windows.Forms;

namespace Zenrolor.Controls.Base
{
    /// <summary>
    /// MC按钮，一个功能点；不是数据控件
    /// </summary>
    public class MCButton : Button, IBaseControl, IPurviewControl
    {
        public object MCRoot
        {
            get
            {
                return FindForm();
            }
        }

        public string MCKey { get; set; }

        public bool IsDbControl
        {
            get
            {
                return false;
            }
        }

        public string MCDataSourceID
        {
            get
            {
                return null;
            }
        }

        public MCDataSource MCDataSource { get; set; }

        public DbOptionTypes DbOptionType
        {
            get
            {
                return DbOptionTypes.None;
            }
        }

        public object MCValue
        {
            get
            {
                return Text;
            }
            set
            {
                // Convert.ToString gives an empty string for null, so setting MCValue to null
                // clears the caption.
                Text = Convert.ToString(value);
            }
        }
    }
}
