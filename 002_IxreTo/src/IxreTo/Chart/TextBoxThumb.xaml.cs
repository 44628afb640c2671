/*
 * Turns a right-click on the inner textMsg element into an OnMouseRightButtonDown event carrying
 * this control's Name; the constructor wires the handler once InitializeComponent has created
 * textMsg.
 */
namespace IxreTo.Chart
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class TextBoxThumb : UserControl
    {
        public event Action<string> OnMouseRightButtonDown;

        public TextBoxThumb()
        {
            this.InitializeComponent();
            this.textMsg.MouseRightButtonDown += new MouseButtonEventHandler(this.TextMsg_MouseRightButtonDown);
        }

        private void TextMsg_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // raise event
            Action<string> action = OnMouseRightButtonDown;
            // The local copy keeps a subscriber that leaves between the check and the call from
            // causing a null invocation.
            if (action != null)
            {
                action(Name);
            }
        }

        public string Name {get;set;}
    }
}
