// Stand-in for the third-party toolbox control IP.Components.Toolbox, which can't be had. It has
// only what the map editor's designer code uses: it lists the items of its tabs, and pressing the
// mouse on an item starts a drag whose data is that Item. Disabled, it does nothing.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IP.Components
{
    public class Toolbox : Control
    {
        public class Item
        {
            public object Tag { get; set; }
            public string Text { get; set; }
            public string Tooltip { get; set; }
        }

        public class Tab
        {
            private List<Item> _items = new List<Item>();
            public bool AllowDelete { get; set; }
            public List<Item> Items { get { return _items; } }
            public bool Opened { get; set; }
            public object Tag { get; set; }
            public string Text { get; set; }
        }

        private const int RowHeight = 20;
        private List<Tab> _categories = new List<Tab>();
        private ToolTip tip = new ToolTip();
        private Item hovered;

        public Toolbox(bool unused)
        {
            DoubleBuffered = true;
        }

        public List<Tab> Categories { get { return _categories; } }

        // one row per tab, then one per item of an opened tab
        private List<object> rows()
        {
            List<object> list = new List<object>();
            foreach (Tab t in _categories)
            {
                list.Add(t);
                if (t.Opened)
                    list.AddRange(t.Items);
            }
            return list;
        }

        private object rowAt(int y)
        {
            List<object> list = rows();
            int i = y / RowHeight;
            return i >= 0 && i < list.Count ? list[i] : null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Color.Gainsboro);
            Color text = Enabled ? Color.Black : Color.Gray;
            int y = 0;
            foreach (object row in rows())
            {
                Tab tab = row as Tab;
                if (tab != null)
                {
                    e.Graphics.FillRectangle(Brushes.Silver, 0, y, Width, RowHeight);
                    TextRenderer.DrawText(e.Graphics, tab.Text, new Font(Font, FontStyle.Bold), new Point(4, y + 3), text);
                }
                else
                    TextRenderer.DrawText(e.Graphics, ((Item)row).Text, Font, new Point(16, y + 3), text);
                y += RowHeight;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Item item = rowAt(e.Y) as Item;
            if (Enabled && item != null)
                DoDragDrop(item, DragDropEffects.Copy);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Item item = rowAt(e.Y) as Item;
            // the tip is set only when the mouse reaches another row
            if (item != hovered)
                tip.SetToolTip(this, item == null ? null : item.Tooltip);
            hovered = item;
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }
    }
}
