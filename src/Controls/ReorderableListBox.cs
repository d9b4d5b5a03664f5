/*
 * Turns a list box into a drag-to-reorder list that draws its own previews and leaves the actual
 * move to subscribers. A left press arms a drag. The selection change that press triggers picks
 * the item and builds a floating preview. The first mouse move with the button held shows the
 * preview and a row indicator and raises StartedDragging, and releasing the button raises
 * FinishedDragging with the item under the pointer. Separately, while ForceDragging is set, a
 * drag-and-drop over the list moves an externally supplied ForceDrag adorner and highlights the
 * non-empty item under the pointer until Dropped removes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using Sytemex.Converter.UI.Model;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI.Controls
{
    public class ReorderableListBox : ListBox
    {
        protected Point dragStartPoint;
        private Point endPoint;
        /// <summary>
        /// True from the moment an item is picked until the first pressed move shows the adorners;
        /// if it is still true at release, no FinishedDragging is raised, so a plain click does not
        /// reorder.
        /// </summary>
        private bool _firstMove;
        protected bool dragging;
        /// <summary>
        /// Set once the current press has picked a draggable item, so later selection changes
        /// during the same drag are ignored.
        /// </summary>
        protected bool dragItemSelected;
        protected AdornerLayer adornerLayer;
        private DropPreviewAdorner _hider;
        protected DropPreviewAdorner overlayElement;
        protected int originalItemIndex;
        protected object[] _newList;
        /// <summary>
        /// _glowEffectAdorner highlights the item under an external drag, while _glowIndicator
        /// marks the drop row during an internal reorder.
        /// </summary>
        private GlowAdorner _glowEffectAdorner;
        private GlowAdorner _glowIndicator;

        static ReorderableListBox()
        {
        }

        #region DRAG AND DROP

        #region Events

        #region StartedDragging

        public event EventHandler<StartedDraggingEventArgs> StartedDragging;

        #endregion

        #region FinishedDragging

        public event EventHandler<FinishedDraggingEventArgs> FinishedDragging;

        #endregion

        #endregion

        #region OriginalItemIndex

        public int OriginalItemIndex
        {
            get { return originalItemIndex; }
            set { originalItemIndex = value; }
        }

        #endregion

        #region AdornerLayer

        public AdornerLayer AdornerLayer
        {
            get
            {
                if (adornerLayer != null)
                    return adornerLayer;

                adornerLayer = AdornerLayer.GetAdornerLayer(this);

                // Null when no adorner decorator is above the list box; then it is asked again
                // on the next read.
                return adornerLayer;
            }
        }

        #endregion

        #region IsDragging

        public bool IsDragging
        {
            get { return dragging; }
            set { dragging = value; }
        }

        #endregion

        #region EndPoint

        public Point EndPoint
        {
            get { return endPoint; }
        }

        #endregion

        #region OnInitialized

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // The tunnelling preview press sets dragging before the item handles the press and
            // changes the selection, which OnSelectionChanged relies on.
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            PreviewMouseRightButtonDown += ReorderableListBox_PreviewMouseRightButtonDown;
            SelectionChanged += OnSelectionChanged;
            DragOver += new DragEventHandler(ReorderableListBox_DragOver);
            PreviewMouseMove += OnPreviewMouseMove;
            SourceUpdated += new EventHandler<DataTransferEventArgs>(ReorderableListBox_SourceUpdated);

            _glowEffectAdorner = new GlowAdorner(this, 70);
            _glowIndicator = new GlowAdorner(this, 2);

            // Losing application focus drops any visible drag adorners, as does a binding update
            // of the source below.
            AppVM.Instance.OnLostFocus += Instance_OnLostFocus;
        }

        void Instance_OnLostFocus(object sender, EventArgs e)
        {
            ClearAdorner();
        }

        void ReorderableListBox_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            ClearAdorner();
        } 

        #endregion

        #region OnSelectionChanged

        /// <summary>
        /// Only the first selection change of an armed drag counts: it checks the picked item and
        /// prepares the preview without showing it yet.
        /// </summary>
        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dragging && !dragItemSelected)
            {
                if (SelectedIndex < 0)
                    return;

                var item = (ListBoxItem)ItemContainerGenerator.ContainerFromIndex(SelectedIndex);
                
                // An item whose FileForConvert reports IsNotEmpty as false cannot be dragged, so
                // the drag is cancelled and the selection ends at -1.
                if (!(item.DataContext as FileForConvert).IsNotEmpty)
                {
                    dragging = false;
                    
                    if (Items.Count > 0)
                        SelectedIndex = 0;

                    SelectedIndex = -1;
                    return;
                }

                dragItemSelected = true;
                // Exposed through OriginalItemIndex so subscribers know where the dragged item
                // came from.
                originalItemIndex = SelectedIndex;

                if (item != null)
                {
                    var translate = item.TranslatePoint(new Point(), this);

                    // Adorners left from an earlier drag are detached before the new preview
                    // replaces them, and both start level with the picked item's top.
                    RemoveAdorner(overlayElement);
                    RemoveAdorner(_glowIndicator);

                    overlayElement = new DropPreviewAdorner(this, item);
                    _glowIndicator.TopOffset = translate.Y;
                    overlayElement.TopOffset = translate.Y;
                    _firstMove = true;
                }
            }
        } 

        #endregion

        #region OnPreviewMouseLeftButtonDown

        void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                dragStartPoint = e.GetPosition(this);
                dragging = true;
            }
        }

        #endregion

        #region ReorderableListBox_PreviewMouseRightButtonDown

        /// <summary>
        /// A right press disarms any pending drag.
        /// </summary>
        void ReorderableListBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragging = false;
        }

        #endregion

        #region OnPreviewMouseLeftButtonUp

        void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FinishDragging(e.GetPosition(this));
        }

        #endregion

        #region FinishDragging

        /// <summary>
        /// Always removes the adorners and disarms the drag, but raises FinishedDragging only when
        /// an item was picked and at least one pressed move followed.
        /// </summary>
        void FinishDragging(Point endpoint)
        {
            RemoveAdorner(_glowIndicator);
            RemoveAdorner(overlayElement);
            _hider = null;
            overlayElement = null;

            if (dragging && dragItemSelected)
            {
                dragging = false;
                dragItemSelected = false;
                endPoint = endpoint;

                if(!_firstMove)
                    if (FinishedDragging != null)
                        FinishedDragging(this, new FinishedDraggingEventArgs(GetItemByPoint(endPoint)));
            }

            // A press that picked no item ends here too.
            dragging = false;
        }

        #endregion

        /// <summary>
        /// Hit-tests the point and climbs the visual tree from the hit element until the generator
        /// maps an element to an item. It returns that item, or null when the climb runs out of
        /// parents or reaches the list box itself, as for a release below the last row.
        /// </summary>
        object GetItemByPoint(Point point)
        {
            var inputElement = InputHitTest(point) as UIElement;

            if (inputElement != null)
            {
                object res = DependencyProperty.UnsetValue;

                while (res == DependencyProperty.UnsetValue)
                {
                    if (inputElement != null)
                    {
                        res = ItemContainerGenerator.ItemFromContainer(inputElement);

                        if (res == DependencyProperty.UnsetValue)
                            inputElement = VisualTreeHelper.GetParent(inputElement) as UIElement;

                        if (inputElement == this)
                            return null;
                    }
                    else
                        return null;

                }

                if (res != DependencyProperty.UnsetValue)
                    return res;
            }

            return null;
        }

        #region OnPreviewMouseMove

        /// <summary>
        /// Moves with the button held drive the preview. A move with the button up while still
        /// armed means the release was not seen here, for example because it happened outside the
        /// control, so the drag is finished on that move.
        /// </summary>
        void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && dragging)
            {
                if (overlayElement != null)
                {
                    // Adorners are attached and StartedDragging is raised only on the first move,
                    // so a click without movement shows nothing.
                    if (_firstMove)
                    {
                        AddAdorner(_glowIndicator);
                        AddAdorner(overlayElement);

                        if (StartedDragging != null)
                            StartedDragging(this, new StartedDraggingEventArgs(SelectedItem));

                        _firstMove = false;
                    }

                    var position = e.GetPosition(this);
                    // The indicator snaps to multiples of 70 while the preview follows Y directly;
                    // for example Y=155 gives floor(2.21)=2 and an indicator top of 140.
                    var roundedValue = Math.Floor(position.Y / 70);
                    
                    var item = GetItemByPoint(position) as FileForConvert;

                    if (item != null)
                    {
                        int index = ItemContainerGenerator.IndexFromContainer(ItemContainerGenerator.ContainerFromItem(item));

                        // The indicator moves only while the pointer is over an item whose index
                        // is within the count reported by FilesController; otherwise it keeps its
                        // last row.
                        if (index <= FilesController.Instance.GetCountFiles())
                            _glowIndicator.TopOffset = roundedValue * 70;
                    }
                    
                    overlayElement.TopOffset = position.Y;
                }
            }

            else if (dragging)
            {
                FinishDragging(e.GetPosition(this));
            }
        } 

        #endregion
        
        /// <summary>
        /// Teardown used on focus loss and source updates; unlike FinishDragging it leaves the drag
        /// flags untouched.
        /// </summary>
        public void ClearAdorner()
        {
            RemoveAdorner(_glowIndicator);
            RemoveAdorner(overlayElement);
            _hider = null;
            overlayElement = null;
        }

        /// <summary>
        /// IsSet stops the same adorner from being added to the layer twice; RemoveAdorner mirrors
        /// it, so removing a null or detached adorner does nothing.
        /// </summary>
        void AddAdorner(SimpleMovingAdorner adorner)
        {
            if (adorner != null && !adorner.IsSet)
            {
                AdornerLayer.Add(adorner);
                adorner.IsSet = true;
            }
        }

        void RemoveAdorner(SimpleMovingAdorner adorner)
        {
            if (adorner != null && adorner.IsSet)
            {
                AdornerLayer.Remove(adorner);
                adorner.IsSet = false;
                adorner = null;
            }
        }

        #endregion

        #region ADORNER

        /// <summary>
        /// Compared against the item under an external drag so the glow is rebuilt only when the
        /// pointer reaches a different item.
        /// </summary>
        private int _currentGlowIndex = -1;

        #region EVENTS

        /// <summary>
        /// Runs only while ForceDragging is set, and centres ForceDrag on the pointer; for example
        /// a 100 by 40 adorner at (200, 90) gets offsets (150, 70).
        /// </summary>
        void ReorderableListBox_DragOver(object sender, DragEventArgs e)
        {
            if (ForceDragging)
            {
                var position = e.GetPosition(this);

                ForceDrag.TopOffset = position.Y - ForceDrag.RenderSize.Height / 2;
                ForceDrag.LeftOffset = position.X - ForceDrag.RenderSize.Width / 2;

                // Only a Border whose DataContext is a non-empty FileForConvert counts as a
                // target; any other hit removes the glow.
                var border = InputHitTest(position) as Border;
                if (border != null && border.DataContext is FileForConvert && (border.DataContext as FileForConvert).IsNotEmpty)
                {
                    var item = ItemContainerGenerator.ContainerFromItem(border.DataContext) as ListBoxItem;

                    if (_currentGlowIndex != ItemContainerGenerator.IndexFromContainer(item))
                    {
                        _currentGlowIndex = Items.IndexOf(item);

                        // Subtracting the pointer's position inside the item from its position in
                        // the list gives the item's top; for example 150 - 10 = 140.
                        var mousePosition = TranslatePoint(position, item);
                        _glowEffectAdorner.TopOffset = position.Y - mousePosition.Y;

                        // Removing first keeps the glow from being added to the layer twice.
                        RemoveGlowEffect();
                        AddGlowEffect();
                    }
                }
                else
                {
                    RemoveGlowEffect();
                }
            }
        }

        private void RemoveGlowEffect()
        {
            // The glow is removed only when the layer currently holds it for this list box.
            var adorners = AdornerLayer.GetAdorners(this);
            if (adorners != null && System.Linq.Enumerable.Contains(adorners, _glowEffectAdorner))
                AdornerLayer.Remove(_glowEffectAdorner);
        }

        private void AddGlowEffect()
        {
            AdornerLayer.Add(_glowEffectAdorner);
        } 

        #endregion

        public bool ForceDragging { get; set; }
        public FilePreviewAdorner ForceDrag { get; set; }

        /// <summary>
        /// Ends an external drag by detaching ForceDrag and the glow; ForceDragging itself is not
        /// reset here.
        /// </summary>
        internal void Dropped()
        {
            AdornerLayer.Remove(ForceDrag);
            AdornerLayer.Remove(_glowEffectAdorner);
        }
        #endregion
    }

    #region EventArgs
    /// <summary>
    /// Carries the item that was selected when the first pressed move showed the preview.
    /// </summary>
    public class StartedDraggingEventArgs : EventArgs
    {
        private object _item;
        public object DraggingItem { get { return _item; } }

        public StartedDraggingEventArgs(object item)
        {
            this._item = item;
        }
    }

    /// <summary>
    /// AfterItem is the item under the release point, or null when the release lands outside every
    /// item.
    /// </summary>
    public class FinishedDraggingEventArgs : EventArgs
    {
        private object _afterItem;
        public object AfterItem { get { return _afterItem; } }

        public FinishedDraggingEventArgs(object afterItem)
        {
            this._afterItem = afterItem;
        }
    } 
    #endregion
}
