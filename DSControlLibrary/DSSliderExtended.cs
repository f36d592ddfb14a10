/*
 * Provides a WPF numeric control whose value changes when the user drags, turns the mouse wheel or
 * presses Up/Down, and which swaps its display text block for a text box so a number can be typed
 * or pasted. CurrentValue moves by SteppingFactor within MinValue and MaxValue. When MaxValue is
 * at most 1 the text box works in percent, so entries are divided by 100 before being stored.
 * Clicks, stylus taps, focus changes and keys switch between the two template parts through
 * beginKeyboardInput and endKeyboardInput. A numeric entry outside the range is held in
 * displayTextInvalid as its clamped limit and is applied when editing ends.
 */
namespace DSControlLibrary
{
    using System;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:DSControlLibrary"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:DSControlLibrary;assembly=DSControlLibrary"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Browse to and select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:DSSliderExtended/>
    ///
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TextBlock", Type = typeof(TextBlock))]
    public class DSSliderExtended : Control
    {
        /// <summary>
        /// Stored in the control's own units. Text entry divides by 100 before writing here
        /// whenever MaxValue is at most 1.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register(
            "CurrentValue", typeof(Double), typeof(DSSliderExtended),
            new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(
            "MinValue", typeof(Double), typeof(DSSliderExtended),
            new UIPropertyMetadata(0.0));

        /// <summary>
        /// The metadata gives no explicit default, so this starts at the double default of 0. Its
        /// callback resizes the text box's MaxLength, and the "greater than 1" test on it picks
        /// plain or percent entry throughout the class.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(
            "MaxValue", typeof(Double), typeof(DSSliderExtended),
            new PropertyMetadata(OnMaxValueChanged));

        /// <summary>
        /// The amount added or removed per drag event, wheel notch or arrow command. At its default
        /// of 0, those inputs leave the value where it is.
        /// </summary>
        public static readonly DependencyProperty SteppingFactorProperty =
            DependencyProperty.Register(
            "SteppingFactor", typeof(Double), typeof(DSSliderExtended),
            new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ContentFillProperty =
            DependencyProperty.Register(
            "ContentFill", typeof(Brush), typeof(DSSliderExtended), new UIPropertyMetadata(null));

        /// <summary>
        /// Last sampled pointer position during a drag. Each move computes its delta from here and
        /// then replaces it.
        /// </summary>
        private Point firstMousePosition;
        private Point secondMousePosition;
        /// <summary>
        /// The press point, kept unchanged through the drag and compared exactly with the release
        /// point to tell a click from a drag.
        /// </summary>
        private Point mouseMovePosition;
        private Point mouseMoveVector;
        /// <summary>
        /// Pending clamped limit in entry units, with 0 meaning nothing is pending. The input and
        /// paste handlers set it, and endKeyboardInput consumes and clears it.
        /// </summary>
        private double displayTextInvalid;
        /// <summary>
        /// Tip-down point, compared with the lift point within a 5-unit tolerance to detect a tap.
        /// </summary>
        private Point stylusPosition;
        /// <summary>
        /// Both parts are null until OnApplyTemplate finds them by their PART names.
        /// </summary>
        private TextBox displayText;
        private TextBlock displayTextBlock;

        static DSSliderExtended()
        {
            // Lets the default style for this type supply the template that carries PART_TextBox
            // and PART_TextBlock.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DSSliderExtended),
                new FrameworkPropertyMetadata(typeof(DSSliderExtended)));
            // Sets the static IncreaseCommand and DecreaseCommand before any instance exists, so
            // the input bindings added in OnApplyTemplate never receive null commands.
            RegisterCommands();
        }

        public DSSliderExtended()
        {
        }

        //Expose CurrentValue
        public double CurrentValue
        {
            get
            {
                return (double)GetValue(CurrentValueProperty);
            }
            set
            {
                SetValue(CurrentValueProperty, value);
            }
        }

        public double MinValue
        {
            get
            {
                return (double)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        public double MaxValue
        {
            get
            {
                return (double)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        /// Limits the text box length to the digit count of the rounded new maximum plus one
        /// character. For example, MaxValue 250 gives "250", so MaxLength is 4, and MaxValue 1
        /// gives 100 in percent, so MaxLength is also 4. If the template is not applied yet,
        /// nothing changes.
        /// </summary>
        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DSSliderExtended slider = d as DSSliderExtended;
            if (d == null)
            {
                return;
            }

            // Double.Equals treats NaN as equal to NaN, so a NaN maximum leaves MaxLength
            // untouched.
            if (e.NewValue.Equals(Double.NaN))
            {
                return;
            }

            if (slider.displayText != null)
            {
                int intMax = (int)Math.Round((double)e.NewValue, 0);

                // The callback runs after the store, so MaxValue already reads the new value here.
                if (slider.MaxValue > 1)
                {
                    slider.displayText.MaxLength = intMax.ToString().Length + 1;
                }
                else
                {
                    slider.displayText.MaxLength = (intMax * 100).ToString().Length + 1;
                }
            }
        }

        public double SteppingFactor
        {
            get
            {
                return (double)GetValue(SteppingFactorProperty);
            }

            set
            {
                SetValue(SteppingFactorProperty, value);
            }
        }

        public static RoutedUICommand DecreaseCommand { get; private set; }

        // OnMouseDown to CaptureMouse
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Capturing keeps move and release events coming to this control even when the pointer
            // leaves it during a drag.
            base.OnMouseLeftButtonDown(e);

            // Mouse capture and coordinate tracking for movement when left mouse button is pressed
            if (!this.IsMouseCaptured)
            {
                // Both fields start at the press point. Only firstMousePosition advances during
                // the drag.
                this.firstMousePosition = Mouse.GetPosition(this);
                this.mouseMovePosition = this.firstMousePosition;
                this.CaptureMouse();
            }
        }

        // OnMouseUp and Capture Release
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            base.OnMouseUp(e);
            if (this.IsMouseCaptured)
            {
                // Capture is released first, so that the edit mode entered below starts with
                // normal mouse routing.
                this.ReleaseMouseCapture();

                // Compared exactly with the press point, so a drag of even one unit keeps the
                // control in display mode.
                Point tempMousePosition = e.GetPosition(this);

                // provide two-clicks for text edit option to fulfill WCAG requirement
                if (e.ClickCount == 1 && tempMousePosition.Equals(mouseMovePosition))
                {
                    this.beginKeyboardInput();
                    displayText.Focus();
                }
            }
        }

        // OnMouseMove call back
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Left mouse drag movement response only
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Each move event gives at most one step of SteppingFactor, however far the
                // pointer travelled.
                this.secondMousePosition = Mouse.GetPosition(this);

                // Compute vector difference from the first to second point
                this.mouseMoveVector.X = this.secondMousePosition.X - this.firstMousePosition.X;
                this.mouseMoveVector.Y = this.secondMousePosition.Y - this.firstMousePosition.Y;

                // Reset the latest point for next stage of movement
                this.firstMousePosition = this.secondMousePosition;

                // Increase and decrease using horizontal and vertical movement
                if (this.mouseMoveVector.X > 0)
                {
                    this.increaseSliderValue(this.SteppingFactor);
                    return;
                }
                else if (this.mouseMoveVector.X < 0)
                {
                    this.decreaseSliderValue(this.SteppingFactor);
                    return;
                }

                if (this.mouseMoveVector.Y < 0)
                {
                    this.increaseSliderValue(this.SteppingFactor);
                    return;
                }
                else if (this.mouseMoveVector.Y > 0)
                {
                    this.decreaseSliderValue(this.SteppingFactor);
                    return;
                }
            }

            // Reached only when no step was taken, which covers moves without the left button and
            // moves with a zero delta.
            base.OnMouseMove(e);
        }

        protected override void OnStylusButtonDown(StylusButtonEventArgs e)
        {
            base.OnStylusButtonDown(e);

            // Only the pen tip starts tap tracking. Barrel buttons are ignored.
            if (e.StylusButton.Guid == StylusPointProperties.TipButton.Id)
            {
                if (!this.IsStylusCaptured)
                {
                    this.stylusPosition = e.GetPosition(this);
                    CaptureStylus();
                }
            }
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
        }

        protected override void OnStylusUp(StylusEventArgs e)
        {
            base.OnStylusUp(e);

            if (this.IsStylusCaptured)
            {
                Point currentpoint = e.GetPosition(this);

                // A lift within 5 units of the tip-down point counts as a tap and opens text
                // entry. The capture is released either way.
                if (isEqualPositionStylus(currentpoint, stylusPosition))
                {
                    this.beginKeyboardInput();
                    displayText.Focus();
                }

                ReleaseStylusCapture();
            }
        }

        /// <summary>
        /// The tolerance is inclusive on each axis. For example, (10,10) against (15,14) is a tap,
        /// but against (16,10) it is not.
        /// </summary>
        private bool isEqualPositionStylus(Point a, Point b)
        {
            if ((Math.Abs(a.X - b.X) <= 5) && (Math.Abs(a.Y - b.Y) <= 5))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clamps to MaxValue. For example, current 9, step 2 and max 10 gives 10 rather than 11.
        /// </summary>
        private void increaseSliderValue(double d)
        {
            if ((this.CurrentValue + d) <= this.MaxValue)
            {
                this.CurrentValue = this.CurrentValue + d;
                return;
            }
            else
            {
                this.CurrentValue = this.MaxValue;
            }
        }

        /// <summary>
        /// Does not clamp. A step that would go below MinValue leaves the value unchanged, so
        /// current 1, step 2 and min 0 stays at 1.
        /// </summary>
        private void decreaseSliderValue(double d)
        {
            if ((this.CurrentValue - d) >= this.MinValue)
            {
                this.CurrentValue = this.CurrentValue - d;
            }
        }

        public static RoutedUICommand IncreaseCommand { get; private set; }

        // Check the key movement and increase or decrease the slider value
        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // A zero delta goes to the decrease branch. Executing with this control as target
            // routes the command to the class binding, which calls Decrease_Executed or
            // Increase_Executed with this instance as sender.
            if (e.Delta > 0)
            {
                DSSliderExtended.IncreaseCommand.Execute(null, this);
            }
            else
            {
                DSSliderExtended.DecreaseCommand.Execute(null, this);
            }
        }

        #region Register Commands

        /// <summary>
        /// Class-level bindings are shared by every instance, so they are registered once, from the
        /// static constructor.
        /// </summary>
        private static void RegisterCommands()
        {
            // Define Command for CurrentValue Increasing by Up Arrow Key
            IncreaseCommand = new RoutedUICommand("Increase", "Increase", typeof(DSSliderExtended));
            // The class binding's handlers are static, so they recover the instance from the
            // sender.
            CommandManager.RegisterClassCommandBinding(typeof(DSSliderExtended),
                                                       new CommandBinding(IncreaseCommand, Increase_Executed));
            // The class input binding makes the Up key fire IncreaseCommand while the control
            // itself has focus.
            CommandManager.RegisterClassInputBinding(typeof(DSSliderExtended),
                                                     new InputBinding(IncreaseCommand, new KeyGesture(Key.Up)));

            // Define Command for CurrentValue decreasing by Down Arrow Key
            DecreaseCommand = new RoutedUICommand("Decrease", "Decrease", typeof(DSSliderExtended));
            CommandManager.RegisterClassCommandBinding(typeof(DSSliderExtended),
                                       new CommandBinding(DecreaseCommand, Decrease_Executed));
            CommandManager.RegisterClassInputBinding(typeof(DSSliderExtended),
                                                     new InputBinding(DecreaseCommand, new KeyGesture(Key.Down)));
        }

        private static void Increase_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler ignores the command if the sender is not a slider.
            DSSliderExtended slider = sender as DSSliderExtended;

            if (slider != null)
            {
                slider.increaseSliderValue(slider.SteppingFactor);
            }
        }

        private static void Decrease_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DSSliderExtended slider = sender as DSSliderExtended;

            if (slider != null)
            {
                slider.decreaseSliderValue(slider.SteppingFactor);
            }
        }

        #endregion

        [Description ("This is content fill.")]
        public Brush ContentFill
        {
            get
            {
                return (Brush)GetValue(ContentFillProperty);
            }

            set
            {
                SetValue(ContentFillProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The handlers below rely on both parts. Without PART_TextBlock, endKeyboardInput and
            // beginKeyboardInput fail.
            displayText = this.GetTemplateChild("PART_TextBox") as TextBox;

            if (displayText != null)
            {
                displayText.Cursor = Cursors.IBeam;

                // Runs before the text box processes keys, so Space, Escape, Return and Tab are
                // handled here first.
                displayText.PreviewKeyDown += new KeyEventHandler(displayText_KeyDown);
                // Marking the text box's mouse moves handled stops them bubbling to OnMouseMove,
                // so selecting text with the mouse does not step the value.
                displayText.MouseMove += new MouseEventHandler(displayText_MouseMove);
                displayText.PreviewTextInput += new TextCompositionEventHandler(displayText_PreviewTextInput);
                displayText.TextChanged += new TextChangedEventHandler(displayText_TextChanged);
                displayText.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(displayText_PreviewLostKeyboardFocus);
                displayText.LostFocus += new RoutedEventHandler(DisplayText_LostFocus);

                // Lets pasted text be checked and converted before it reaches the text box.
                DataObject.AddPastingHandler(displayText, new DataObjectPastingEventHandler(displayText_Paste));

                // Instance bindings on the text box let Up and Down keep stepping the value while
                // it is being edited.
                displayText.InputBindings.Add(new InputBinding(IncreaseCommand, new KeyGesture(Key.Up, ModifierKeys.None)));
                displayText.InputBindings.Add(new InputBinding(DecreaseCommand, new KeyGesture(Key.Down, ModifierKeys.None)));
            }

            displayTextBlock = this.GetTemplateChild("PART_TextBlock") as TextBlock;
        }

        /// <summary>
        /// Keeps CurrentValue in step with any in-range text, including text written by
        /// endKeyboardInput. For example, with MaxValue 1, the text "45" stores 0.45.
        /// </summary>
        private void displayText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isGoodValue(displayText.Text))
            {
                double cur = Convert.ToDouble(displayText.Text);

                if (this.CurrentValue != cur)
                {
                    this.CurrentValue = this.MaxValue > 1 ? cur : cur / 100;
                }
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Any button press on the control leaves edit mode first, so a pending clamped value
            // is applied.
            this.endKeyboardInput();
        }

        private void DisplayText_LostFocus(object sender, RoutedEventArgs e)
        {
            this.endKeyboardInput();
        }

        /// <summary>
        /// The pasted string must consist of digits with at most one dot, and a lone "." at caret 0
        /// is refused. The resulting text is built by replacing the selection or inserting at the
        /// caret. An in-range result that differs from the value is written to CurrentValue and the
        /// paste itself is cancelled. A numeric result out of range records its clamp, and the
        /// paste still goes ahead.
        /// </summary>
        private void displayText_Paste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String origin = (String)e.DataObject.GetData(typeof(String));

                if (!validatePattern(origin))
                {
                    e.CancelCommand();

                    return;
                }

                if (validatePattern(origin))
                {
                    String temptext;

                    TextBox txtBox = (TextBox)sender;

                    if (txtBox.CaretIndex == 0)
                    {
                        if (origin == ".")
                        {
                            e.CancelCommand();
                            return;
                        }
                    }

                    if (!string.IsNullOrEmpty(txtBox.SelectedText))
                    {
                        temptext = txtBox.Text.Remove(txtBox.SelectionStart, txtBox.SelectionLength).Insert(txtBox.SelectionStart, origin);
                    }
                    else
                    {
                        temptext = txtBox.Text.Insert(txtBox.CaretIndex, origin);
                    }

                    if (isGoodValue(temptext))
                    {
                        double cur = Convert.ToDouble(temptext);

                        if (this.CurrentValue != cur)
                        {
                            // The caret is saved and then advanced by the pasted length, so after
                            // the value is written the caret ends up past the inserted digits.
                            int caretIndex = displayText.CaretIndex;
                            this.CurrentValue = this.MaxValue > 1 ? cur : cur / 100;
                            displayText.CaretIndex = caretIndex + origin.Length;
                            e.CancelCommand();
                            return;
                        }
                    }
                    else
                    {
                        if (temptext != null)
                        {
                            double temp;

                            if (Double.TryParse(temptext, out temp))
                            {
                                // For example, with MaxValue 100, text "9" and the caret at the
                                // end, pasting "50" gives 950, so 100 is pending.
                                this.displayTextInvalid = this.roundingInvalidString(temp);
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-text clipboard data is refused outright.
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Checks the text in entry units. With MinValue 0 and MaxValue 0.8, it accepts 0 through
        /// 80. Null, empty or unparsable text returns false.
        /// </summary>
        private Boolean isGoodValue(String str)
        {
            double d;
            if (Double.TryParse(str, out d))
            {
                if (this.MaxValue > 1)
                {
                    if (d >= this.MinValue && d <= this.MaxValue)
                    {
                        return true;
                    }
                }
                else
                {
                    if (d >= this.MinValue * 100 && d <= this.MaxValue * 100)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void displayText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Clearing the pending clamp on each keystroke means only the latest typed text can
            // leave a value for endKeyboardInput.
            displayTextInvalid = 0;

            // Rejects any input chunk containing characters other than digits and at most one dot,
            // such as "-" or "e".
            if (!validatePattern(e.Text))
            {
                e.Handled = true;
                return;
            }

            // change to check the existed text and appened text (similiar to distance measure tool)
            String temptext = null;

            if (displayText.CaretIndex == 0)
            {
                if (e.Text == ".")
                {
                    e.Handled = true;
                    return;
                }
            }

            if (!String.IsNullOrEmpty(displayText.SelectedText))
            {
                temptext = displayText.Text.Remove(displayText.SelectionStart, displayText.SelectionLength).Insert(displayText.SelectionStart, e.Text);
            }
            else
            {
                // If the caret is beyond the text, temptext stays null, and the isGoodValue check
                // below fails without throwing.
                if (displayText.Text.Length >= displayText.CaretIndex)
                {
                    temptext = displayText.Text.Insert(displayText.CaretIndex, e.Text);
                }
            }

            // For example, with MaxValue 100, text "1" and the caret at 1, typing "5" yields 15.
            // CurrentValue becomes 15 and the keystroke is swallowed, because the value is written
            // directly.
            if (isGoodValue(temptext))
            {
                double cur = Convert.ToDouble(temptext);

                if (this.CurrentValue != cur)
                {
                    int caretIndex = displayText.CaretIndex;
                    this.CurrentValue = this.MaxValue > 1 ? cur : cur / 100;
                    displayText.CaretIndex = caretIndex + e.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else
            {
                if (temptext != null)
                {
                    double temp;

                    // Out of range but numeric: the clamped limit is kept so endKeyboardInput can
                    // apply it. The keystroke itself is not blocked.
                    if (Double.TryParse(temptext, out temp))
                    {
                        this.displayTextInvalid = this.roundingInvalidString(temp);
                    }
                }
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            // Acts only while the text box is hidden and focus came from some other element.
            // Arriving from elsewhere opens editing, while focus returning from the text box (as
            // Tab does through this.Focus) closes it.
            if (displayText.Visibility != Visibility.Visible && e.OldFocus != null)
            {
                if (e.OldFocus != displayText)
                {
                    this.beginKeyboardInput();
                    displayText.Focus();
                }
                else
                {
                    this.endKeyboardInput();
                }
            }
        }

        private void displayText_KeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked because it can never form part of a valid number.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }

            // Both Escape and Return commit. Neither one restores the previous value, and a
            // pending clamp is applied.
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                this.endKeyboardInput();
                e.Handled = true;
            }

            if (e.Key == Key.Tab)
            {
                // Focus moves back to the control, and the key is left unhandled so that normal
                // Tab navigation continues.
                this.Focus();
                e.Handled = false;
            }
        }

        private void displayText_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        private void displayText_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Editing ends just before focus leaves the text box, whatever focus goes to next.
            this.endKeyboardInput();
        }

        /// <summary>
        /// Swaps back to the text block, applies a pending clamp, and then copies the displayed
        /// text into the text box so the next edit starts from what is shown. For example, with
        /// MaxValue 0.5 and 50 pending, CurrentValue becomes 0.5.
        /// </summary>
        private void endKeyboardInput()
        {
            displayTextBlock.Visibility = Visibility.Visible;
            displayText.Visibility = Visibility.Hidden;

            if (displayTextInvalid != 0)
            {
                if (this.CurrentValue != displayTextInvalid)
                {
                    this.CurrentValue = this.MaxValue > 1 ? displayTextInvalid : displayTextInvalid / 100;
                }

                displayTextInvalid = 0;
            }

            displayText.Text = displayTextBlock.Text;
        }

        private void beginKeyboardInput()
        {
            displayTextBlock.Visibility = Visibility.Hidden;
            displayText.Visibility = Visibility.Visible;
            // Selecting everything means the first typed character replaces the whole shown value.
            displayText.SelectAll();
        }

        /// <summary>
        /// Accepts "", "12", "1.5", ".5" and "5.". Rejects "-1", "1e3" and "1.2.3". The empty match
        /// lets deletions and partial entries through.
        /// </summary>
        private bool validatePattern(String a)
        {
            Regex reg = new Regex(@"^\d*\.?\d*$");

            if (reg.IsMatch(a))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clamps an out-of-range typed or pasted number to the nearest limit, in entry units:
        /// percent when MaxValue is at most 1. A value strictly inside the range returns 0, which
        /// endKeyboardInput reads as "nothing to apply", so a limit of exactly 0 is also never
        /// applied this way. Example: MaxValue 0.5, typed 80 gives 50.
        /// </summary>
        private double roundingInvalidString(double d)
        {
            // The comparisons are inclusive, so an input equal to a limit returns that limit
            // rather than 0.
            if (this.MaxValue > 1)
            {
                if (d <= this.MinValue)
                {
                    return this.MinValue;
                }
                else if (d >= this.MaxValue)
                {
                    return this.MaxValue;
                }
            }
            else
            {
                if (d <= this.MinValue * 100)
                {
                    return this.MinValue * 100;
                }
                else if (d >= this.MaxValue * 100)
                {
                    return this.MaxValue * 100;
                }
            }

            return 0;
        }
    }
}
