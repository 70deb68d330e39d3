using System;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// Base of the track and switch property dialogs. A neighbour is picked on the map the way
    /// frmEditorHandoffProp picks its side, and the editor is enabled again when the dialog closes.
    /// </summary>
    public class frmEditorPieceProp : System.Windows.Forms.Form
    {
        public frmEditor editor;
        private System.Drawing.Point location;
        private string pickSide;

        public frmEditorPieceProp()
        {
            this.FormClosing += new FormClosingEventHandler(frmEditorPieceProp_FormClosing);
        }

        /// <summary>
        /// The dialog moves to the screen corner while the editor is enabled for picking; the pick
        /// arrives when the editor's Enabled changes again.
        /// </summary>
        protected void pickPiece(string side)
        {
            pickSide = side;
            location = this.Location;
            this.Location = new System.Drawing.Point(0, 0);
            editor.TrackSelectMode = true;
            editor.ControlTag = null;
            editor.Enabled = true;
            editor.EnabledChanged += new EventHandler(editor_EnabledChanged);
        }

        void editor_EnabledChanged(object sender, EventArgs e)
        {
            editor.EnabledChanged -= new EventHandler(editor_EnabledChanged);
            this.Location = location;
            this.Focus();
            if (editor.ControlTag != null)
                piecePicked(pickSide, (Control)editor.ControlTag);
        }

        protected virtual void piecePicked(string side, Control piece)
        {
        }

        private void frmEditorPieceProp_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A pick still under way ends with the dialog.
            editor.EnabledChanged -= new EventHandler(editor_EnabledChanged);
            editor.ControlTag = null;
            editor.TrackSelectMode = false;
            editor.Enabled = true;
        }
    }
}
