/*
 * A text box whose IBaseControl value is its Text. Unlike MCButton, its data settings are plain
 * properties the form sets. MCRoot is null until the box is placed on a form.
 */
using System;
using System.Windows.Forms;

namespace Zenrolor.Controls.Base
{
    /// <summary>
    /// MC文本框，值为其文本
    /// </summary>
    public class MCTextBox : TextBox, IBaseControl
    {
        public object MCRoot
        {
            get
            {
                return FindForm();
            }
        }

        public string MCKey { get; set; }

        public bool IsDbControl { get; set; }

        public string MCDataSourceID { get; set; }

        public MCDataSource MCDataSource { get; set; }

        public DbOptionTypes DbOptionType { get; set; }

        public object MCValue
        {
            get
            {
                return Text;
            }
            set
            {
                Text = Convert.ToString(value);
            }
        }
    }
}
