using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    /// <summary>
    /// VideoListBox custom control.
    /// </summary>
    public class VideoListBox : ListBox
    {
        /// <summary>
        /// Row Dependency Property.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("RowsProperty", typeof(int), typeof(VideoListBox),
            new PropertyMetadata(new PropertyChangedCallback(VideoListBox.OnRowsChanged)));

        /// <summary>
        /// Columns Dependency Property.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("ColumnsProperty", typeof(int), typeof(VideoListBox),
            new PropertyMetadata(new PropertyChangedCallback(VideoListBox.OnColumnsChanged)));

        private Dictionary<object, VideoListBoxItem> _objectToItemContainer;
        private ItemsPresenter _itemsPresenter; 

        private int _lastColumnIndex = 0;
        private int _lastRowIndex = 0;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public VideoListBox()
        {
            DefaultStyleKey = typeof(VideoListBox);
        }

        /// <summary>
        /// Gets or sets the row count.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set 
            {
                // Values below 1 are raised to 1 so the grid always has at least one row. A value
                // set through SetValue directly skips this check.
                if (value < 1)
                    value = 1;

                SetValue(RowsProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets the column count.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set 
            {
                // Values below 1 are raised to 1 so the grid always has at least one column;
                // values set through SetValue skip this check too.
                if (value < 1)
                    value = 1;
                
                SetValue(ColumnsProperty, value); 
            }
        }

        private IDictionary<object, VideoListBoxItem> ObjectToItemContainer
        {
            get
            {
                if (_objectToItemContainer == null)
                {
                    _objectToItemContainer = new Dictionary<object, VideoListBoxItem>();
                }
                return _objectToItemContainer;
            }
        }

        /// <summary>
        /// Overriden key down event.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Every key except Escape is marked as handled before the base class runs.
            if (e.Key != Key.Escape)
                e.Handled = true;

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Overriden ContainerForItemOverride.
        /// </summary>
        /// <returns>VideoListBoxItem.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new VideoListBoxItem();
        }

        /// <summary>
        /// Overriden IsItemItsOwnContainer.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <returns>True if item is its own container.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is VideoListBoxItem;
        }

        /// <summary>
        /// Prepares the container for an item.
        /// </summary>
        /// <param name="element">Element Object.</param>
        /// <param name="item">Item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            VideoListBoxItem videoListBoxItem = element as VideoListBoxItem;

            bool bDisplayMemberBindingSuccessful = true;
            // When an item is its own container it already has its content and a fixed place in
            // the map, so only wrapped data items are templated, positioned and recorded.
            if (videoListBoxItem != item)
            {
                if (ItemTemplate != null)
                {
                    videoListBoxItem.ContentTemplate = ItemTemplate;
                }
                else if (!string.IsNullOrEmpty(this.DisplayMemberPath))
                {
                    Binding binding = new Binding(DisplayMemberPath);
                    videoListBoxItem.SetBinding(VideoListBoxItem.ContentProperty, binding);
                    // Once the DisplayMemberPath binding is set, assigning the item as Content
                    // would replace that binding, so the flag prevents the assignment.
                    bDisplayMemberBindingSuccessful = false;
                }

                if (bDisplayMemberBindingSuccessful)
                {
                    videoListBoxItem.Content = item;
                }
                
                // Containers are placed in the order they are prepared, each taking the next free
                // grid cell.
                ArrangeItem(videoListBoxItem);
                ObjectToItemContainer[item] = videoListBoxItem;
            }
        }

        /// <summary>
        /// Clears the container for overridden item.
        /// </summary>
        /// <param name="element">Element object.</param>
        /// <param name="item">Item object.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            VideoListBoxItem videoListBoxItem = element as VideoListBoxItem;
            if (item == null)
            {
                // When no item is supplied, the container's content, or else the container itself,
                // is used as the lookup key.
                item = videoListBoxItem.Content == null ? videoListBoxItem : videoListBoxItem.Content;
            }

            if (videoListBoxItem != item)
            {
                ObjectToItemContainer.Remove(item);
                // Removing a container re-places the remaining items so no gap is left and the
                // next free cell follows the last placed item.
                ArrangePanel();
            }
        }

        /// <summary>
        /// Overrides Template
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a part named ItemsPresenter; the cast and the event hookup
            // both fail if that part is missing.
            _itemsPresenter = (ItemsPresenter)GetTemplateChild("ItemsPresenter");
            _itemsPresenter.LayoutUpdated += new EventHandler(OnItemsPresenterLayoutUpdated);
        }

        /// <summary>
        /// Updates the measure.
        /// </summary>
        protected void UpdateMeasure()
        {
            int childrenCount = 0;
            if (_itemsPresenter != null)
                childrenCount = VisualTreeHelper.GetChildrenCount(_itemsPresenter);

            // The ItemsPresenter's panel is located by walking its visual children, and any Grid
            // found there gets exactly Rows by Columns star-sized definitions.
            Grid grid = new Grid();
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject childObj = VisualTreeHelper.GetChild(_itemsPresenter, i) as DependencyObject;

                if (childObj is Grid)
                {
                    grid = (Grid)childObj;

                    grid.RowDefinitions.Clear();
                    for (int j = 0; j < this.Rows; j++)
                        grid.RowDefinitions.Add(new RowDefinition());

                    grid.ColumnDefinitions.Clear();
                    for (int k = 0; k < this.Columns; k++)
                        grid.ColumnDefinitions.Add(new ColumnDefinition());
                }
            }
        }

        /// <summary>
        /// Arranges the panel.
        /// </summary>
        protected void ArrangePanel()
        {
            // Placement starts over from cell (0,0) and runs through Items in order; items whose
            // container does not exist yet are placed when their container is prepared.
            _lastColumnIndex = 0;
            _lastRowIndex = 0;

            foreach (object obj in Items)
            {
                VideoListBoxItem item = GetItemContainerForObject(obj);
                if (item != null)
                    ArrangeItem(item);
            }
        }

        /// <summary>
        /// Arranges the item.
        /// </summary>
        /// <param name="item">VideoItem to be arranged.</param>
        protected void ArrangeItem(VideoListBoxItem item)
        {
            // Cells fill left to right and then top to bottom. With 3 columns, item 4 goes to
            // column 0, row 1.
            item.SetValue(Grid.ColumnProperty, _lastColumnIndex);
            item.SetValue(Grid.RowProperty, _lastRowIndex);

            GoToNextIndex();
        }

        /// <summary>
        /// Goes to the next index.
        /// </summary>
        protected void GoToNextIndex()
        {
            // Rows are not limited here, so items beyond Rows times Columns are given row indexes
            // past the last defined row.
            if (_lastColumnIndex < this.Columns - 1)
                _lastColumnIndex++;                
            else
            {
                _lastColumnIndex = 0;
                _lastRowIndex++;
            }
        }

        /// <summary>
        /// Goes to the last index.
        /// </summary>
        protected void GoToPreviousIndex()
        {
            // This is the reverse of GoToNextIndex. Going back from (0,0) gives row -1.
            _lastColumnIndex--;
            if (_lastColumnIndex < 0)
            {
                _lastColumnIndex = this.Columns - 1;
                _lastRowIndex--;
            }
        }

        /// <summary>
        /// On rows changed.
        /// </summary>
        /// <param name="d">Dependency Property.</param>
        /// <param name="e">Property change.</param>
        protected static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VideoListBox).OnRowsChanged((int)e.OldValue, (int)e.NewValue);
        }

        /// <summary>
        /// On columns changed.
        /// </summary>
        /// <param name="d">Dependency Property.</param>
        /// <param name="e">Property change.</param>
        protected static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VideoListBox).OnColumnsChanged((int)e.OldValue, (int)e.NewValue);
        }        

        /// <summary>
        /// Columns Changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        internal virtual void OnColumnsChanged(int oldValue, int newValue)
        {
            // Both the grid definitions and the cell positions are rebuilt, because existing items
            // have to move to the new column count.
            UpdateMeasure();
            ArrangePanel();
        }

        /// <summary>
        /// Rows Changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        internal virtual void OnRowsChanged(int oldValue, int newValue)
        {
            UpdateMeasure();
            ArrangePanel();
        }
        
        /// <summary>
        /// Item Container Style changed.
        /// </summary>
        /// <param name="oldItemContainerStyle">Old style.</param>
        /// <param name="newItemContainerStyle">New style.</param>
        internal virtual void OnItemContainerStyleChanged(Style oldItemContainerStyle, Style newItemContainerStyle)
        {
            if (oldItemContainerStyle != newItemContainerStyle)
            {
                foreach (object obj in Items)
                {
                    VideoListBoxItem item = GetItemContainerForObject(obj);
                    // Only containers that have no style, or that still have the old container
                    // style, receive the new one.
                    if (item != null && (item.Style == null || oldItemContainerStyle == item.Style))
                    {
                        if (item.Style != null)
                        {
                            throw new NotSupportedException("Silverlight re-THROW Exception.");
                        }

                        item.Style = newItemContainerStyle;
                    }
                }
            }
        }

        /// <summary>
        /// On items presenter layout updated.
        /// </summary>
        /// <param name="sender">Items presenter.</param>
        /// <param name="e">Event args.</param>
        private void OnItemsPresenterLayoutUpdated(object sender, EventArgs e)
        {
            // The handler runs only once, on the first layout pass, because it is removed before
            // anything else happens.
            _itemsPresenter.LayoutUpdated -= new EventHandler(OnItemsPresenterLayoutUpdated);
            _itemsPresenter = (ItemsPresenter)GetTemplateChild("ItemsPresenter");

            // After that first layout pass the panel's Grid exists, so its rows and columns can be
            // defined and the items placed in them.
            UpdateMeasure();
            ArrangePanel();
        }

        /// <summary>
        /// Gets the item container for object.
        /// </summary>
        /// <param name="value">Item.</param>
        /// <returns>VideoListBoxItem for object.</returns>
        private VideoListBoxItem GetItemContainerForObject(object value)
        {
            VideoListBoxItem listBoxItem = value as VideoListBoxItem;

            if (listBoxItem == null)
            {
                ObjectToItemContainer.TryGetValue(value, out listBoxItem);
            }
            return listBoxItem;
        }

        /// <summary>
        /// On item container style changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Dependency property changed event args.</param>
        private static void OnItemContainerStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VideoListBox).OnItemContainerStyleChanged((Style)e.OldValue, (Style)e.NewValue);
        }
    }
}   
