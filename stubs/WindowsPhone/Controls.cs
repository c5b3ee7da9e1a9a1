// Stand-in for the Windows Phone 7.1 SDK (Silverlight's System.Windows.Controls): the elements
// that the app's pages hold. They keep their values; the console phone shows them as text.
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// A panel's children; each added element gets the panel as its parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly Panel _owner;

        internal UIElementCollection(Panel owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            if (item is FrameworkElement element)
            {
                element.Parent = _owner;
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }

        public Brush Background { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Checking one unchecks the other radio buttons of the same panel.
    /// </summary>
    public class RadioButton : FrameworkElement
    {
        private bool? _isChecked = false;

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                if (value == true && Parent is Panel panel)
                {
                    foreach (UIElement sibling in panel.Children)
                    {
                        if (sibling != this && sibling is RadioButton other)
                        {
                            other._isChecked = false;
                        }
                    }
                }
            }
        }
    }
}
