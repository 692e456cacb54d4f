/*
 * Presents a dropdown for picking one ProcessInfoItem from a list supplied through SetProcesses. A
 * clickable display box shows the current choice, and pressing it toggles a Popup holding a search
 * box and a scrollable panel of rows. FilterList rebuilds those rows on every search change and
 * every opening. Clicking a row assigns SelectedItem, which refreshes the display, raises
 * SelectionChanged and closes the popup. Because the popup is created with StaysOpen set, it does
 * not close itself on outside clicks. Instead, while open it listens to the parent window's mouse
 * presses and deactivation, hooking on Opened and unhooking on Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AutoShutdown.Services;

namespace AutoShutdown.UI
{
    public class ProcessSelectorControl : UserControl
    {
        private Border _displayBox;
        private TextBlock _lblSelectedTitle;
        private TextBlock _lblSelectedSub;
        private Popup _dropdownPopup;
        private TextBox _txtSearch;
        private StackPanel _itemsPanel;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Compared against list items by Id, not by reference, so a refreshed list with new
        /// objects for the same process keeps it selected.
        /// </summary>
        private ProcessInfoItem _selectedItem;
        /// <summary>
        /// Full unfiltered list; FilterList always starts from this.
        /// </summary>
        private List<ProcessInfoItem> _allProcesses = new List<ProcessInfoItem>();

        public event EventHandler SelectionChanged;
        
        // Store popup border to allow outside click collision check
        private Border _popupBorder;

        /// <summary>
        /// The setter raises SelectionChanged on every assignment, even when the same item is set
        /// again; SetProcesses changes the field directly and raises nothing.
        /// </summary>
        public ProcessInfoItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                UpdateDisplay();
                if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
            }
        }

        public ProcessSelectorControl()
        {
            BuildUI();
        }

        private void BuildUI()
        {
            Grid rootGrid = new Grid();

            // 1. Main display box, styled like the other input boxes
            _displayBox = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(12, 8, 12, 8),
                Cursor = Cursors.Hand,
                MinHeight = 44
            };

            Grid displayInner = new Grid();
            displayInner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The Auto column sizes to the arrow, while the text panel takes the rest and trims
            // with an ellipsis.
            displayInner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackPanel textPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            _lblSelectedTitle = new TextBlock
            {
                Text = "Bir uygulama seçin...",
                FontSize = 13,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            _lblSelectedSub = new TextBlock
            {
                Text = "Çalışan pencereli uygulamalar listesi",
                FontSize = 11,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(0, 2, 0, 0)
            };
            textPanel.Children.Add(_lblSelectedTitle);
            textPanel.Children.Add(_lblSelectedSub);
            Grid.SetColumn(textPanel, 0);
            displayInner.Children.Add(textPanel);

            TextBlock lblArrow = new TextBlock
            {
                Text = "▼",
                FontSize = 10,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            Grid.SetColumn(lblArrow, 1);
            displayInner.Children.Add(lblArrow);

            _displayBox.Child = displayInner;

            _displayBox.MouseEnter += (s, e) =>
            {
                _displayBox.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                _displayBox.Background = new SolidColorBrush(ModernTheme.BgCardHover);
            };
            _displayBox.MouseLeave += (s, e) =>
            {
                // While the popup is open the highlight stays on; the Closed handler restores the
                // normal colors.
                if (_dropdownPopup == null || !_dropdownPopup.IsOpen)
                {
                    _displayBox.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                    _displayBox.Background = new SolidColorBrush(ModernTheme.BgInput);
                }
            };

            // Using Preview tunneling so popup toggling is processed BEFORE outside programmatic click handlers fire,
            // eliminating the infinite open/close loop collision.
            _displayBox.PreviewMouseLeftButtonDown += (s, e) =>
            {
                // Handled stops the press from going further; OnParentWindowMouseDown ignores
                // presses within this box, so a press here only toggles.
                e.Handled = true;
                ToggleDropdown();
            };

            rootGrid.Children.Add(_displayBox);

            // 2. Dropdown Popup
            _dropdownPopup = new Popup
            {
                PlacementTarget = _displayBox,
                Placement = PlacementMode.Bottom,
                StaysOpen = true,
                AllowsTransparency = true,
                PopupAnimation = PopupAnimation.Fade,
                VerticalOffset = 0
            };

            // Caps the popup's total height; the list beneath is capped separately at 220 by the
            // ScrollViewer, which scrolls once the rows exceed that.
            _popupBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive),
                BorderThickness = new Thickness(1.5),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(8),
                MaxHeight = 280
            };

            StackPanel popupStack = new StackPanel();

            // Inner search input
            _txtSearch = new TextBox
            {
                Height = 34,
                FontSize = 12,
                Background = new SolidColorBrush(ModernTheme.BgInput),
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(8, 4, 8, 4),
                VerticalContentAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 8)
            };
            // Every keystroke rebuilds the row list from scratch through FilterList.
            _txtSearch.TextChanged += (s, e) => FilterList(_txtSearch.Text);
            popupStack.Children.Add(_txtSearch);

            // Scrollable list container
            _scrollViewer = new ScrollViewer
            {
                MaxHeight = 220,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
            };
            _itemsPanel = new StackPanel();
            _scrollViewer.Content = _itemsPanel;
            popupStack.Children.Add(_scrollViewer);

            _popupBorder.Child = popupStack;
            _dropdownPopup.Child = _popupBorder;

            _dropdownPopup.Opened += (s, e) =>
            {
                // The popup is at least 380 pixels wide and otherwise matches the display box: a
                // 300-pixel box gives 380, and a 450-pixel box gives 450.
                _popupBorder.Width = Math.Max(_displayBox.ActualWidth, 380);
                _displayBox.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                
                // Clearing the search resets any earlier query. FilterList is then called directly
                // because clearing an already empty box raises no TextChanged, and the rows must
                // be rebuilt so the selection highlight is current.
                _txtSearch.Text = "";
                FilterList("");
                
                // Focus is queued on the dispatcher at Input priority rather than set at once, so
                // it runs after the current Opened handling completes.
                this.Dispatcher.BeginInvoke(new Action(() => { _txtSearch.Focus(); }), DispatcherPriority.Input);
                
                // Listen for outside borders click/deactivation
                HookExternalClick();
            };

            _dropdownPopup.Closed += (s, e) =>
            {
                // Restores the idle look even if the pointer is still over the box; MouseEnter
                // highlights it again on the next entry.
                _displayBox.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                _displayBox.Background = new SolidColorBrush(ModernTheme.BgInput);
                UnhookExternalClick();
            };

            rootGrid.Children.Add(_dropdownPopup);

            this.Content = rootGrid;
        }

        private void ToggleDropdown()
        {
            // Only flips IsOpen; the Opened and Closed handlers do the resizing, refreshing and
            // hooking.
            if (_dropdownPopup.IsOpen)
            {
                _dropdownPopup.IsOpen = false;
            }
            else
            {
                _dropdownPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Cached on the first hook; it stays null, and outside clicks are not watched, if the
        /// control is not inside a Window.
        /// </summary>
        private Window _parentWindow;

        private void HookExternalClick()
        {
            if (_parentWindow == null)
            {
                _parentWindow = Window.GetWindow(this);
            }
            if (_parentWindow != null)
            {
                // Hooked on each opening and removed on each closing, so one pair of subscriptions
                // is live while Opened and Closed alternate.
                _parentWindow.PreviewMouseDown += OnParentWindowMouseDown;
                _parentWindow.Deactivated += OnParentWindowDeactivated;
            }
        }

        private void UnhookExternalClick()
        {
            if (_parentWindow != null)
            {
                _parentWindow.PreviewMouseDown -= OnParentWindowMouseDown;
                _parentWindow.Deactivated -= OnParentWindowDeactivated;
            }
        }

        private void OnParentWindowDeactivated(object sender, EventArgs e)
        {
            // Switching to another window closes the list.
            if (_dropdownPopup != null && _dropdownPopup.IsOpen)
            {
                _dropdownPopup.IsOpen = false;
            }
        }

        private void OnParentWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_dropdownPopup == null || !_dropdownPopup.IsOpen) return;

            // Positions are taken relative to each element, so a point is inside when both
            // coordinates fall between zero and that element's actual size; a press at (-5, 10)
            // relative to the display box is outside it.
            Point mousePos = e.GetPosition(_displayBox);
            if (mousePos.X >= 0 && mousePos.X <= _displayBox.ActualWidth &&
                mousePos.Y >= 0 && mousePos.Y <= _displayBox.ActualHeight)
            {
                return; // Clicked on the display box, handled by Preview logic
            }

            if (_popupBorder != null)
            {
                Point popupMousePos = e.GetPosition(_popupBorder);
                if (popupMousePos.X >= 0 && popupMousePos.X <= _popupBorder.ActualWidth &&
                    popupMousePos.Y >= 0 && popupMousePos.Y <= _popupBorder.ActualHeight)
                {
                    return; // Clicked inside the popup
                }
            }

            // Any press outside both the display box and the popup border closes the popup, which
            // in turn unhooks these handlers through Closed.
            _dropdownPopup.IsOpen = false;
        }

        public void SetProcesses(List<ProcessInfoItem> items)
        {
            // A null list is treated as empty.
            _allProcesses = items ?? new List<ProcessInfoItem>();
            // Keeps the current selection if its Id is still present, otherwise picks the first
            // item, or null for an empty list. With PID 42 selected and a new list lacking 42, the
            // first entry becomes selected. No SelectionChanged is raised here.
            if (_selectedItem == null || !_allProcesses.Any(x => x.Id == _selectedItem.Id))
            {
                _selectedItem = _allProcesses.FirstOrDefault();
            }
            UpdateDisplay();
            FilterList("");
        }

        private void FilterList(string query)
        {
            _itemsPanel.Children.Clear();
            // Case-insensitive substring match after trimming: a query of " Note " becomes "note"
            // and matches a Name of "notepad".
            string q = (query ?? "").ToLowerInvariant().Trim();

            // An empty query uses the full list itself; otherwise an item matches on its Name or
            // on a non-empty Title.
            List<ProcessInfoItem> filtered = string.IsNullOrEmpty(q) 
                ? _allProcesses 
                : _allProcesses.Where(p => p.Name.ToLowerInvariant().Contains(q) || (!string.IsNullOrEmpty(p.Title) && p.Title.ToLowerInvariant().Contains(q))).ToList();

            // With no matches, a single message row replaces the list and no item rows are added.
            if (filtered.Count == 0)
            {
                TextBlock noRes = new TextBlock
                {
                    Text = "Eşleşen uygulama bulunamadı.",
                    FontSize = 12,
                    Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                    Margin = new Thickness(12, 16, 12, 16),
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                _itemsPanel.Children.Add(noRes);
                return;
            }

            foreach (var item in filtered)
            {
                _itemsPanel.Children.Add(CreateItemRow(item));
            }
        }

        private UIElement CreateItemRow(ProcessInfoItem item)
        {
            // Selected state is fixed when the row is built; rows are rebuilt on each filter and
            // each opening, so it stays in step with SelectedItem.
            bool isSelected = _selectedItem != null && _selectedItem.Id == item.Id;

            // Selected rows get a translucent fill and the active border color; other rows are
            // transparent.
            Border row = new Border
            {
                Background = new SolidColorBrush(isSelected ? Color.FromArgb(50, 31, 111, 235) : Colors.Transparent),
                BorderBrush = new SolidColorBrush(isSelected ? ModernTheme.BorderActive : Colors.Transparent),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(6),
                Padding = new Thickness(10, 6, 10, 6),
                Margin = new Thickness(0, 0, 0, 4),
                Cursor = Cursors.Hand
            };

            StackPanel nameStack = new StackPanel();
            
            // Title is preferred, falling back to Name when Title is null or empty; the second
            // line always shows the Name with ".exe" appended and the Id.
            TextBlock lblTitle = new TextBlock
            {
                Text = !string.IsNullOrEmpty(item.Title) ? item.Title : item.Name,
                FontSize = 13,
                FontWeight = isSelected ? FontWeights.Bold : FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            nameStack.Children.Add(lblTitle);

            TextBlock lblSub = new TextBlock
            {
                Text = "Süreç: " + item.Name + ".exe (PID: " + item.Id + ")",
                FontSize = 11,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(0, 2, 0, 0)
            };
            nameStack.Children.Add(lblSub);

            row.Child = nameStack;

            row.MouseEnter += (s, e) => 
            {
                // Hover only recolors rows that are not the current selection, checked against the
                // live selection rather than the value captured at build time.
                if (_selectedItem == null || _selectedItem.Id != item.Id)
                    row.Background = new SolidColorBrush(ModernTheme.BgCardHover);
            };
            row.MouseLeave += (s, e) =>
            {
                if (_selectedItem == null || _selectedItem.Id != item.Id)
                    row.Background = Brushes.Transparent;
            };

            row.MouseLeftButtonDown += (s, e) =>
            {
                // Going through the property refreshes the display and raises SelectionChanged;
                // closing the popup then triggers the Closed cleanup.
                SelectedItem = item;
                _dropdownPopup.IsOpen = false;
            };

            return row;
        }

        private void UpdateDisplay()
        {
            if (_selectedItem != null)
            {
                // Uses the same fallback as the rows, Title if present and otherwise Name; with
                // nothing selected the default prompt texts are restored.
                _lblSelectedTitle.Text = !string.IsNullOrEmpty(_selectedItem.Title) ? _selectedItem.Title : _selectedItem.Name;
                _lblSelectedSub.Text = "🎯 Süreç: " + _selectedItem.Name + ".exe (PID: " + _selectedItem.Id + ")";
            }
            else
            {
                _lblSelectedTitle.Text = "Bir uygulama seçin...";
                _lblSelectedSub.Text = "Çalışan pencereli uygulamalar listesi";
            }
        }
    }
}
