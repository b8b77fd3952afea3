// Stand-in for the Silverlight runtime: the elements the project uses, headless (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using Silverlight;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ResourceDictionary : Dictionary<object, object> { }

    public class UIElement
    {
        internal UIElement parent;
        internal readonly Dictionary<string, double> local = new Dictionary<string, double>();
        internal readonly Dictionary<string, double> animated = new Dictionary<string, double>();

        public Visibility Visibility { get; set; }

        /// <summary>
        /// Keys reach only the element they are raised on, which plugin makes the root visual, with
        /// no focus, bubbling or Handled flag as in Silverlight.
        /// </summary>
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        internal void RaiseKey(bool down, Key key)
        {
            KeyEventHandler handler = down ? KeyDown : KeyUp;
            if (handler != null)
                handler(this, new KeyEventArgs(key));
        }

        internal double Get(string property)
        {
            double value;
            if (animated.TryGetValue(property, out value) || local.TryGetValue(property, out value))
                return value;
            return 0;
        }

        internal virtual IEnumerable<UIElement> Inside()
        {
            yield break;
        }

        internal virtual void RaiseLoaded()
        {
            foreach (UIElement child in new List<UIElement>(Inside()))
                child.RaiseLoaded();
        }

        internal bool Live()
        {
            UIElement top = this;
            while (top.parent != null)
                top = top.parent;
            return plugin.live && top == Application.Current.RootVisual;
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> names;

        public string Name { get; set; }
        public UIElement Parent { get { return parent; } }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.parent)
            {
                FrameworkElement f = e as FrameworkElement;
                if (f != null && f.names != null)
                {
                    object found;
                    f.names.TryGetValue(name, out found);
                    return found;
                }
            }
            return null;
        }

        internal override void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
            base.RaiseLoaded();
        }
    }
}

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            if (item.parent != null)
                throw new InvalidOperationException("Element is already the child of another element.");
            base.InsertItem(index, item);
            item.parent = owner;
            if (owner.Live())
                item.RaiseLoaded();
        }

        /// <summary>
        /// Clear and the indexer setter are not overridden, so they leave the old children's parent
        /// set and adding those children again throws, unlike Silverlight, which detaches them.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            this[index].parent = null;
            base.RemoveItem(index);
        }
    }

    public class UserControl : FrameworkElement
    {
        UIElement content;

        public UIElement Content
        {
            get { return content; }
            // A null value throws here and the old content keeps its parent; Silverlight accepts
            // null and detaches the old content.
            set { content = value; value.parent = this; }
        }

        internal override IEnumerable<UIElement> Inside()
        {
            if (content != null)
                yield return content;
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> Inside()
        {
            return Children;
        }
    }

    public class Canvas : Panel
    {
        public static double GetLeft(UIElement element)
        {
            return element.Get("Canvas.Left");
        }

        public static void SetLeft(UIElement element, double length)
        {
            element.local["Canvas.Left"] = length;
        }

        public static double GetTop(UIElement element)
        {
            return element.Get("Canvas.Top");
        }

        public static void SetTop(UIElement element, double length)
        {
            element.local["Canvas.Top"] = length;
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Ellipse : FrameworkElement { }
}

namespace System.Windows.Ink
{
    class placeholder { }
}

namespace System.Windows.Documents
{
    class placeholder { }
}
