// Stand-in for AvalonDock (a docking library): the editor's window keeps a side pane (the tool box)
// beside a row of closable document tabs (one tab per open template). Only the members the editor
// calls are here. Closing a tab raises Closing first and keeps the tab when a handler cancels.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AvalonDock
{
    /// <summary>
    /// Holds the whole docking layout as its Content and remembers the document last activated.
    /// </summary>
    public class DockingManager : ContentControl
    {
        public object ActiveContent { get; set; }
    }

    /// <summary>
    /// Lays its panes out side by side from the left; the last pane takes the remaining room.
    /// </summary>
    public class ResizingPanel : DockPanel
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualAdded != null)
                SetDock((UIElement)visualAdded, Dock.Left);
        }
    }

    /// <summary>
    /// A side pane that shows its DockableContent items one under the other.
    /// </summary>
    public class DockablePane : ItemsControl
    {
    }

    public class DockableContent : ContentControl
    {
    }

    /// <summary>
    /// The document tabs. The selected tab is the active document.
    /// </summary>
    public class DocumentPane : TabControl
    {
    }

    /// <summary>
    /// One document tab: its header shows Title and a close button.
    /// </summary>
    public class DocumentContent : TabItem
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DocumentContent));

        public event EventHandler<CancelEventArgs> Closing;

        public DocumentContent()
        {
            TextBlock title = new TextBlock();
            title.VerticalAlignment = VerticalAlignment.Center;
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = this });
            Button close = new Button();
            close.Content = "x";
            close.Margin = new Thickness(6, 0, 0, 0);
            close.Padding = new Thickness(4, 0, 4, 0);
            close.Focusable = false;
            close.Click += delegate { Close(); };
            StackPanel header = new StackPanel();
            header.Orientation = Orientation.Horizontal;
            header.Children.Add(title);
            header.Children.Add(close);
            Header = header;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsActiveDocument
        {
            get { return IsSelected; }
        }

        /// <summary>
        /// Selects this tab in its pane and makes it the manager's active content.
        /// </summary>
        public void Activate()
        {
            IsSelected = true;
            DependencyObject parent = Parent;
            while (parent != null && !(parent is DockingManager))
                parent = LogicalTreeHelper.GetParent(parent);
            if (parent != null)
                ((DockingManager)parent).ActiveContent = this;
        }

        /// <summary>
        /// Raises Closing; unless a handler cancels, removes the tab from its pane. Returns
        /// whether the tab was closed.
        /// </summary>
        public bool Close()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (Closing != null)
                Closing(this, e);
            if (e.Cancel)
                return false;
            // The neighbour is selected before the tab goes, so the pane never reports a
            // selection change with no active document while other tabs remain.
            ItemsControl pane = (ItemsControl)Parent;
            int index = pane.Items.IndexOf(this);
            if (IsSelected && pane.Items.Count > 1)
                ((DocumentContent)pane.Items[index == 0 ? 1 : index - 1]).IsSelected = true;
            pane.Items.Remove(this);
            return true;
        }
    }
}
