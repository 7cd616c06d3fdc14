/*
 * Lets a user paint weekly hour slots on a 24-by-7 grid of toggle items and keeps that grid in
 * step with a list of Schedule objects, one per weekday. Pressing on an item starts a drag. Each
 * mouse move reshapes a rectangle from the press point to the current item, and RefreshCheckStatus
 * previews the new state inside it while reverting cells outside it through IEditableObject.
 * Releasing the button or leaving the grid commits through ConfirmChanges, which ends the edits,
 * writes the grid back into Schedules and re-syncs the per-day and per-hour checkboxes. Those
 * checkboxes can also set or clear a whole day row or hour column, and assigning a new Schedules
 * list reloads the grid through InitCheckStatus.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public partial class TimeRegionSelector
    {
        /// <summary>
        /// Grid dimensions used by every loop and by the size of _items; the literal 24 used for
        /// new Schedule.Hours arrays has to agree with _hourAmount because loads and commits index
        /// Hours up to _hourAmount - 1.
        /// </summary>
        private static readonly int _hourAmount = 24;
        private static readonly int _dayAmount = 7;

        /// <summary>
        /// Defaults to true; when false, the press handlers ignore input and ConfirmChanges and
        /// ComfirmTimeInterval skip their work, though the day and hour checkbox handlers still
        /// change cells on screen.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof (bool), typeof (TimeRegionSelector),
                                        new PropertyMetadata(true));

        /// <summary>
        /// Assigning a different list reloads the grid through OnSchedulesChanged; the list itself
        /// is then mutated in place, with missing weekdays appended and Hours arrays overwritten on
        /// every commit.
        /// </summary>
        public static readonly DependencyProperty SchedulesProperty =
            DependencyProperty.Register("Schedules", typeof (List<Schedule>), typeof (TimeRegionSelector),
                                        new PropertyMetadata(null, OnSchedulesChanged));

        /// <summary>
        /// Indexed [hour, day]; each item's Coordinate.X is its hour and Y its day, while the grid
        /// places days on rows and hours on columns.
        /// </summary>
        private readonly ToggleItem[,] _items = new ToggleItem[_hourAmount, _dayAmount];

        /// <summary>
        /// Drag anchor and current corner; both are null when a drag starts on bare grid space, and
        /// IsInSelectedRegion then matches nothing until a move over an item fills them.
        /// </summary>
        private Coordinate _beginCoordinate;
        private bool _isDragging;
        private Coordinate _lastCoordinate;
        /// <summary>
        /// State painted over the whole rectangle during a drag: the opposite of the anchor item's
        /// state at press time, so pressing a checked cell clears the region.
        /// </summary>
        private bool _newCheckState;
        
        //关联天checkbox类
        private Dictionary<int, CheckBox> _dayCheckboxDic;
        /// <summary>
        /// Reverse maps let a Checked or Unchecked handler find which day or hour index its sender
        /// box stands for.
        /// </summary>
        private Dictionary<CheckBox, int> _dayCheckboxReversedDic;
        //关联小时checkbox类
        private Dictionary<int, CheckBox> _hourCheckboxDic;
        private Dictionary<CheckBox, int> _hourCheckboxReversedDic;
        /// <summary>
        /// Set around the programmatic IsChecked writes in RefreshDayHourCheckStatus so the
        /// checkbox handlers ignore the events those writes raise instead of rewriting the grid and
        /// calling ConfirmChanges again.
        /// </summary>
        private bool _isInnerChangeIsChecked = false;
        public TimeRegionSelector()
        {
            InitializeComponent();
            // Grid-level handlers catch presses on empty space and releases or exits that do not
            // land on an item.
            TimeRegionGrid.MouseLeave += TimeRegionGrid_MouseLeave;
            TimeRegionGrid.MouseLeftButtonUp += TimeRegionGrid_MouseLeftButtonUp;
            TimeRegionGrid.MouseLeftButtonDown += TimeRegionGrid_MouseLeftButtonDown;
            // Items must exist before InitCheckStatus reads _items; that call runs before the
            // checkbox dictionaries are built, so its RefreshDayHourCheckStatus step is skipped by
            // the null check and the boxes sync on the next reload or commit.
            GenerateToogleItems();
            InitCheckStatus();
            InitDayCheckBoxDic();
            InitHourCheckBoxDic();
        }

        private void GenerateToogleItems()
        {
            for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
            {
                for (int indexOfDay = 0; indexOfDay < _dayAmount; indexOfDay++)
                {
                    var toggleItem = new ToggleItem();
                    toggleItem.MouseLeftButtonDown += item_MouseLeftButtonDown;
                    toggleItem.MouseMove += item_MouseMove;
                    toggleItem.MouseLeftButtonUp += item_MouseLeftButtonUp;
                    // X is the hour and Y the day, matching the [hour, day] index of _items.
                    toggleItem.Coordinate.X = indexOfHour;
                    toggleItem.Coordinate.Y = indexOfDay;
                    toggleItem.SetValue(Grid.RowProperty, indexOfDay);
                    toggleItem.SetValue(Grid.ColumnProperty, indexOfHour);
                    TimeRegionGrid.Children.Add(toggleItem);
                    _items[indexOfHour, indexOfDay] = toggleItem;
                }
            }
        }

        #region Property

        public bool IsEditable
        {
            get { return (bool) GetValue(IsEditableProperty); }

            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Runs only when a different list is assigned, not when the contents of the current list
        /// change.
        /// </summary>
        private static void OnSchedulesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as TimeRegionSelector;
            if (selector != null)
            {
                selector.InitCheckStatus();
            }
        }

        public List<Schedule> Schedules
        {
            get { return (List<Schedule>) GetValue(SchedulesProperty); }

            set { SetValue(SchedulesProperty, value); }
        }

        #endregion

        /// <summary>
        /// Preview pass run on each drag step. Cells inside the rectangle get BeginEdit and take
        /// _newCheckState; cells outside are unselected and get CancelEdit, which under the
        /// IEditableObject contract returns them to their value before BeginEdit, so shrinking the
        /// rectangle restores the cells it no longer covers.
        /// </summary>
        private void RefreshCheckStatus()
        {
            int hourCount = 0;
            for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
            {
                for (int indexOfDay = 0; indexOfDay < _dayAmount; indexOfDay++)
                {
                    ToggleItem item = _items[indexOfHour, indexOfDay];
                    // The count reads each item before this pass assigns it, so the total shown
                    // reflects the state left by the previous pass.
                    if (item.IsChecked)
                    {
                        hourCount++;
                    }
                    IEditableObject editableItem = item;
                    if (editableItem != null)
                    {
                        if (IsInSelectedRegion(item))
                        {
                            editableItem.BeginEdit();
                            item.IsChecked = _newCheckState;
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                            editableItem.CancelEdit();
                        }
                    }
                }
            }
            RefreshHourCount(hourCount);
        }

        /// <summary>
        /// Commit step: EndEdit keeps the previewed values and the selection highlight is cleared,
        /// then the total is shown, Schedules is updated and the row and column boxes are synced.
        /// Nothing happens when IsEditable is false.
        /// </summary>
        private void ConfirmChanges()
        {
            if (IsEditable)
            {
                int hourCount = 0;
                for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
                {
                    for (int indexOfDay = 0; indexOfDay < _dayAmount; indexOfDay++)
                    {
                        ToggleItem item = _items[indexOfHour, indexOfDay];
                        if (item.IsChecked)
                        {
                            hourCount++;
                        }
                        IEditableObject editableItem = item;
                        if (editableItem != null)
                        {
                            editableItem.EndEdit();
                        }
                        item.IsSelected = false;
                    }
                }
                RefreshHourCount(hourCount);
                ComfirmTimeInterval();
                RefreshDayHourCheckStatus();
            }
        }

        /// <summary>
        /// Reload: every cell is checked first, so with a null Schedules the grid shows all 168
        /// hours. With a list, each weekday 1..7 is looked up by Week, and a missing one is
        /// appended with 24 false hours, so it shows empty. Example: a list holding only Week 1
        /// with just Hours[9] true gets weeks 2 to 7 appended, and the total shows 1.
        /// </summary>
        private void InitCheckStatus()
        {
            for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
            {
                for (int indexOfDay = 0; indexOfDay < _dayAmount; indexOfDay++)
                {
                    ToggleItem item = _items[indexOfHour, indexOfDay];
                    item.IsChecked = true;
                }
            }

            RefreshHourCount(_hourAmount*_dayAmount);
            Schedule weekNodeHours;
            if (Schedules != null)
            {
                for (int indexOfWeekDay = 1; indexOfWeekDay <= 7; indexOfWeekDay++)
                {
                    // FirstOrDefault takes the first entry for a Week, so later duplicates are
                    // ignored here and also by ComfirmTimeInterval, which writes to the same first
                    // match.
                    weekNodeHours = Schedules.FirstOrDefault(p => p.Week == indexOfWeekDay);
                    if (weekNodeHours == null)
                    {
                        weekNodeHours = new Schedule() {Week = indexOfWeekDay, Hours = new bool[24]};
                        Schedules.Add(weekNodeHours);
                    }
                    for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
                    {
                        // Hours must hold at least _hourAmount entries; a shorter array throws
                        // IndexOutOfRangeException here.
                        if (weekNodeHours.Hours[indexOfHour])
                        {
                            _items[indexOfHour, indexOfWeekDay - 1].IsChecked = true;
                        }
                        else
                        {
                            _items[indexOfHour, indexOfWeekDay - 1].IsChecked = false;
                        }
                    }
                }
            }

            int totalHourCount = 0;
            for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
            {
                for (int indexOfDay = 0; indexOfDay < _dayAmount; indexOfDay++)
                {
                    ToggleItem item = _items[indexOfHour, indexOfDay];
                    if (item.IsChecked)
                    {
                        totalHourCount++;
                    }
                }
            }
            RefreshHourCount(totalHourCount);
            RefreshDayHourCheckStatus();
        }

        /// <summary>
        /// Writes every grid cell back into the Schedules entry for its weekday (day index + 1),
        /// creating missing entries the same way InitCheckStatus does. With a null list the grid
        /// changes stay on screen only.
        /// </summary>
        private void ComfirmTimeInterval()
        {
            if (IsEditable)
            {
                if (Schedules != null)
                {
                    Schedule weekNodeHours;
                    for (int indexOfWeekDay = 1; indexOfWeekDay <= 7; indexOfWeekDay++)
                    {
                        weekNodeHours = Schedules.FirstOrDefault(p => p.Week == indexOfWeekDay);
                        if (weekNodeHours == null)
                        {
                            weekNodeHours = new Schedule() {Week = indexOfWeekDay, Hours = new bool[24]};
                            Schedules.Add(weekNodeHours);
                        }
                        for (int indexOfHour = 0; indexOfHour < _hourAmount; indexOfHour++)
                        {
                            if (_items[indexOfHour, indexOfWeekDay - 1].IsChecked)
                            {
                                weekNodeHours.Hours[indexOfHour] = true;
                            }
                            else
                            {
                                weekNodeHours.Hours[indexOfHour] = false;
                            }
                        }
                    }
                }
            }
        }

        private void RefreshHourCount(int hourCount)
        {
            TotalHourTextBlock.Text = hourCount.ToString();
        }

        /// <summary>
        /// Inclusive rectangle test between anchor and current corner. The names are swapped:
        /// smallXCoordinate holds the larger X and LargeXCoordinate the smaller, and the same for
        /// Y. Example: begin (3,5) and last (1,2) give X range 1..3 and Y range 2..5, so item (2,4)
        /// matches and (0,4) does not.
        /// </summary>
        private bool IsInSelectedRegion(ToggleItem item)
        {
            if (_beginCoordinate == null || _lastCoordinate == null)
            {
                return false;
            }
            int smallXCoordinate = _beginCoordinate.X > _lastCoordinate.X ? _beginCoordinate.X : _lastCoordinate.X;
            int LargeXCoordinate = _beginCoordinate.X < _lastCoordinate.X ? _beginCoordinate.X : _lastCoordinate.X;
            int smallYCoorindate = _beginCoordinate.Y > _lastCoordinate.Y ? _beginCoordinate.Y : _lastCoordinate.Y;
            int LargeYCoordinate = _beginCoordinate.Y < _lastCoordinate.Y ? _beginCoordinate.Y : _lastCoordinate.Y;
            return item.Coordinate.X >= LargeXCoordinate && item.Coordinate.X <= smallXCoordinate &&
                   item.Coordinate.Y >= LargeYCoordinate && item.Coordinate.Y <= smallYCoorindate;
        }

        #region EventHanlder

        /// <summary>
        /// Starts a drag on an item; if the press then also reaches the grid handler, _isDragging
        /// is already true, so that handler leaves the anchor alone.
        /// </summary>
        private void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsEditable)
            {
                if (!_isDragging)
                {
                    _isDragging = true;
                    var item = sender as ToggleItem;
                    if (item != null)
                    {
                        _beginCoordinate = item.Coordinate;
                        _lastCoordinate = item.Coordinate;
                        _newCheckState = !item.IsChecked;
                        RefreshCheckStatus();
                    }
                }
            }
        }

        /// <summary>
        /// Fires for whichever item is under the pointer, and only counts while dragging; a drag
        /// begun on empty grid space takes its anchor and new state from the first item crossed.
        /// </summary>
        private void item_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsEditable)
            {
                if (_isDragging)
                {
                    var item = sender as ToggleItem;
                    if (item != null)
                    {
                        if (_beginCoordinate == null)
                        {
                            _beginCoordinate = item.Coordinate;
                            _newCheckState = !item.IsChecked;
                        }
                        _lastCoordinate = item.Coordinate;
                        RefreshCheckStatus();
                    }
                }
            }
        }

        /// <summary>
        /// Ends the drag at the item under the release. _isDragging is reset first, so if the
        /// release also reaches the grid handler, that handler finds no drag and does not commit
        /// twice.
        /// </summary>
        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsEditable)
            {
                if (_isDragging)
                {
                    _isDragging = false;
                    var item = sender as ToggleItem;
                    if (item != null)
                    {
                        _lastCoordinate = item.Coordinate;
                        RefreshCheckStatus();
                        ConfirmChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Covers a release away from any item; the last corner stays at the last item moved over.
        /// </summary>
        private void TimeRegionGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsEditable)
            {
                if (_isDragging)
                {
                    _isDragging = false;
                    RefreshCheckStatus();
                    ConfirmChanges();
                }
            }
        }

        /// <summary>
        /// A press on bare grid starts a drag without an anchor; the coordinates are cleared so a
        /// preview before the first move selects nothing.
        /// </summary>
        private void TimeRegionGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsEditable)
            {
                if (!_isDragging)
                {
                    _isDragging = true;
                    _beginCoordinate = null;
                    _lastCoordinate = null;
                }
            }
        }

        /// <summary>
        /// Leaving the grid commits the drag so far rather than cancelling it; IsEditable is not
        /// checked here, but ConfirmChanges checks it.
        /// </summary>
        private void TimeRegionGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_isDragging)
            {
                _isDragging = false;
                RefreshCheckStatus();
                ConfirmChanges();
            }
        }
        #endregion

        #region 天刷新

        /// <summary>
        /// Removing each handler before adding it keeps it attached once if this runs again. Key i
        /// is the day index, grid row i and Schedule.Week i + 1.
        /// </summary>
        private void InitDayCheckBoxDic ()
        {
            this._dayCheckboxDic = new Dictionary<int, CheckBox>();
            _dayCheckboxDic[0] = DayCheckBox0;
            _dayCheckboxDic[1] = DayCheckBox1;
            _dayCheckboxDic[2] = DayCheckBox2;
            _dayCheckboxDic[3] = DayCheckBox3;
            _dayCheckboxDic[4] = DayCheckBox4;
            _dayCheckboxDic[5] = DayCheckBox5;
            _dayCheckboxDic[6] = DayCheckBox6;
            _dayCheckboxReversedDic = _dayCheckboxDic.ToDictionary(x => x.Value, y => y.Key);
            foreach (var p in _dayCheckboxDic)
            {
                p.Value.Checked -= DayCheckbox_Checked;
                p.Value.Unchecked -= DayCheckbox_Unchecked;
                p.Value.Checked += DayCheckbox_Checked;
                p.Value.Unchecked += DayCheckbox_Unchecked;
            }
        }

        /// <summary>
        /// Unchecking a day box clears all 24 hours of that row and then commits; the commit's sync
        /// raises further checkbox events only while _isInnerChangeIsChecked is set, so they are
        /// ignored.
        /// </summary>
        private void DayCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            var dayCheckbox = sender as CheckBox;
            if (dayCheckbox != null && !this._isInnerChangeIsChecked)
            {
                int dayIndex=0;
                if (this._dayCheckboxReversedDic.TryGetValue(dayCheckbox,out dayIndex))
                {
                    // Guards the second bound of _items against a key outside the 7 day rows.
                    if (dayIndex < _dayAmount)
                    {
                        for (int i = 0; i < _hourAmount; i++)
                        {
                            _items[i, dayIndex].IsChecked = false;
                        }
                    }
                }
                this.ConfirmChanges();
            }
        }

        /// <summary>
        /// Mirror of the unchecked case: the whole row is checked, and the sync then ticks any hour
        /// box whose column has become fully checked.
        /// </summary>
        private void DayCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            var dayCheckbox = sender as CheckBox;
            if (dayCheckbox != null && !this._isInnerChangeIsChecked)
            {
                int dayIndex = 0;
                if (this._dayCheckboxReversedDic.TryGetValue(dayCheckbox, out dayIndex))
                {
                    if (dayIndex < _dayAmount)
                    {
                        for (int i = 0; i < _hourAmount; i++)
                        {
                            _items[i, dayIndex].IsChecked = true;
                        }
                    }
                }
                this.ConfirmChanges();
            }
        }
        #endregion

        #region 小时刷新

        /// <summary>
        /// Same pattern as the day boxes for the 24 hour boxes; the key is the hour index and grid
        /// column.
        /// </summary>
        private void InitHourCheckBoxDic()
        {
            this._hourCheckboxDic = new Dictionary<int, CheckBox>();
            _hourCheckboxDic[0] = HourCheckBox0;
            _hourCheckboxDic[1] = HourCheckBox1;
            _hourCheckboxDic[2] = HourCheckBox2;
            _hourCheckboxDic[3] = HourCheckBox3;
            _hourCheckboxDic[4] = HourCheckBox4;
            _hourCheckboxDic[5] = HourCheckBox5;
            _hourCheckboxDic[6] = HourCheckBox6;
            _hourCheckboxDic[7] = HourCheckBox7;
            _hourCheckboxDic[8] = HourCheckBox8;
            _hourCheckboxDic[9] = HourCheckBox9;
            _hourCheckboxDic[10] = HourCheckBox10;
            _hourCheckboxDic[11] = HourCheckBox11;
            _hourCheckboxDic[12] = HourCheckBox12;
            _hourCheckboxDic[13] = HourCheckBox13;
            _hourCheckboxDic[14] = HourCheckBox14;
            _hourCheckboxDic[15] = HourCheckBox15;
            _hourCheckboxDic[16] = HourCheckBox16;
            _hourCheckboxDic[17] = HourCheckBox17;
            _hourCheckboxDic[18] = HourCheckBox18;
            _hourCheckboxDic[19] = HourCheckBox19;
            _hourCheckboxDic[20] = HourCheckBox20;
            _hourCheckboxDic[21] = HourCheckBox21;
            _hourCheckboxDic[22] = HourCheckBox22;
            _hourCheckboxDic[23] = HourCheckBox23;
            _hourCheckboxReversedDic = _hourCheckboxDic.ToDictionary(x => x.Value, y => y.Key);
            foreach (var p in _hourCheckboxDic)
            {
                p.Value.Checked -= HourCheckbox_Checked;
                p.Value.Unchecked -= HourCheckbox_Unchecked;
                p.Value.Checked += HourCheckbox_Checked;
                p.Value.Unchecked += HourCheckbox_Unchecked;
            }
        }

        /// <summary>
        /// Clears the hour across all 7 days; unlike the other three handlers, it commits only when
        /// the sender was found in the map.
        /// </summary>
        private void HourCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            var hourCheckbox = sender as CheckBox;
            if (hourCheckbox != null && !this._isInnerChangeIsChecked)
            {
                int houtIndex = 0;
                if (this._hourCheckboxReversedDic.TryGetValue(hourCheckbox, out houtIndex))
                {
                    if (houtIndex < _hourAmount)
                    {
                        for (int i = 0; i < _dayAmount; i++)
                        {
                            _items[houtIndex, i].IsChecked = false;
                        }
                    }
                    this.ConfirmChanges();
                }
            }
        }

        /// <summary>
        /// Sets the hour across all 7 days and then commits.
        /// </summary>
        private void HourCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            var hourCheckbox = sender as CheckBox;
            if (hourCheckbox != null && !this._isInnerChangeIsChecked)
            {
                int hourIndex = 0;
                if (this._hourCheckboxReversedDic.TryGetValue(hourCheckbox, out hourIndex))
                {
                    if (hourIndex < _hourAmount)
                    {
                        for (int i = 0; i < _dayAmount; i++)
                        {
                            _items[hourIndex, i].IsChecked = true;
                        }
                    }
                }
                this.ConfirmChanges();
            }
        }
        #endregion

        /// <summary>
        /// A day box is ticked only when all 24 cells in its row are checked, and an hour box only
        /// when all 7 cells in its column are. Example: clearing the single cell at hour 9, day 2
        /// unticks day box 2 and hour box 9 and leaves the others. Only _hourCheckboxDic is tested,
        /// and both dictionaries stay null until the constructor builds them.
        /// </summary>
        private void RefreshDayHourCheckStatus()
        {
            if (this._hourCheckboxDic != null)
            {
                for (int dayIndex = 0; dayIndex < _dayAmount; dayIndex++)
                {
                    bool everyHourIsChecked = true;
                    for (int hourIndex = 0; hourIndex < _hourAmount; hourIndex++)
                    {
                        if(!_items[hourIndex,dayIndex].IsChecked)
                        {
                            everyHourIsChecked = false;
                            break;
                        }
                    }
                    // Setting IsChecked raises Checked or Unchecked synchronously, so the flag
                    // must be up during the write and reset right after it.
                    _isInnerChangeIsChecked = true;
                    this._dayCheckboxDic[dayIndex].IsChecked = everyHourIsChecked;
                    _isInnerChangeIsChecked = false;
                }
                for (int hourIndex = 0; hourIndex < _hourAmount; hourIndex++)
                {
                    bool everyDayIsChecked = true;
                    for (int dayIndex = 0; dayIndex < _dayAmount; dayIndex++)
                    {
                        if (!_items[hourIndex, dayIndex].IsChecked)
                        {
                            everyDayIsChecked = false;
                            break;
                        }
                    }
                    _isInnerChangeIsChecked = true;
                    this._hourCheckboxDic[hourIndex].IsChecked = everyDayIsChecked;
                    _isInnerChangeIsChecked = false;
                }
            }
        }
    }
}
