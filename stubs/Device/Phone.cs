// Stands in for the phone the app runs on: the user's finger and eyes. It starts the app as
// Android does (MainActivity, OnCreate), reads the page on top as numbered text lines and acts on
// them as a user would (tap, type, select, toggle, back, answer a dialog), and delivers what
// reaches the phone from outside (a push notification, a deep link, the photo the camera or the
// gallery returns). All of it runs on the phone's own UI thread; after each action the UI loop
// runs until the app is idle (no UI work, no HTTP request or UI timer still to come back). The
// device program and the tests drive the app through this class.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FFImageLoading.Forms;
using Lottie.Forms;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core;
using Plugin.Connectivity;
using Plugin.Media;
using SeguroApp.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using Launcher = Xamarin.Essentials.Launcher;

namespace SeguroApp.Device
{
    public class Phone
    {
        /// <summary>How long the app must have run no UI work (nor waited on a request or a
        /// timer) to count as idle, and the most one command waits for that.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(500);
        public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(15);

        /// <summary>The screen as last read: line N is Lines[N - 1].</summary>
        public IReadOnlyList<Line> Lines => lines;

        public MainActivity Activity { get; private set; }

        /// <summary>True once the app has quit (or back left its first page).</summary>
        public bool Finished => HeadlessDevice.Finished;

        readonly Thread thread;
        readonly Waits waits = new Waits();
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        List<Line> lines = new List<Line>();
        int launcherSeen, openUriSeen;
        readonly Dictionary<ItemsView, List<(object Item, View View)>> itemViews = new Dictionary<ItemsView, List<(object, View)>>();

        Phone()
        {
            thread = new Thread(() => { while (true) work.Take()(); }) { IsBackground = true, Name = "UI thread" };
            thread.Start();
        }

        /// <summary>
        /// Opens the app: sets the phone's locale (pt-BR), makes the app's data folder
        /// ($HOME/Documents, where the app keeps its database), creates MainActivity and calls
        /// OnCreate as Android does, and runs the UI loop until the app is idle. Returns what the
        /// start printed (opened URLs, a crash) and the screen.
        /// </summary>
        public static Phone Start(out string output)
        {
            // A phone's pt-BR shows two decimal digits; this machine's culture data gives three.
            var local = new CultureInfo("pt-BR");
            local.NumberFormat.NumberDecimalDigits = 2;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = local;
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
            var phone = new Phone();
            output = phone.OnUiThread(() =>
            {
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = local;
                phone.Activity = new MainActivity();
                // Android passes a null Bundle on a fresh start, as opposed to a restore. Only
                // OnCreate is called here, whereas Android goes on to call OnStart and OnResume.
                typeof(MainActivity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(phone.Activity, new object[] { null });
            });
            return phone;
        }

        public static Phone Start() => Start(out _);

        /// <summary>Runs one command line (see Help) and returns what the phone shows after it.</summary>
        public string Do(string command)
        {
            var parts = (command ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return "";
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "show": return OnUiThread(() => { });
                case "tap": return OnUiThread(() => Tap(LineNumber(rest)));
                case "type":
                    // The line: its number, or a quoted text shown on it (e.g. the entry's placeholder).
                    var end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
                    if (end <= 0)
                        end = rest.Length;
                    return OnUiThread(() => Type(LineNumber(rest.Substring(0, end)), rest.Substring(end).Trim()));
                case "select": return OnUiThread(() => Select(LineNumber(rest)));
                case "toggle": return OnUiThread(() => Toggle(LineNumber(rest)));
                case "back": return OnUiThread(() => Activity.OnBackPressed());
                case "answer": return OnUiThread(() => Answer(rest));
                case "push":
                    var push = rest.Split(' ');
                    return OnUiThread(() => Push(push[0], push.Length > 1 && push[1] == "opened"));
                case "link": return OnUiThread(() => Application.Current.SendOnAppLinkRequestReceived(new Uri(rest)));
                case "photo":
                    CrossMedia.Current.PhotoPath = rest.Length == 0 ? null : Path.GetFullPath(rest);
                    return $"the next photo taken or picked is {CrossMedia.Current.PhotoPath ?? "none (cancelled)"}\n";
                case "internet": return OnUiThread(() => CrossConnectivity.Current.IsConnected = rest != "off");
                case "wait": return OnUiThread(() => HeadlessDevice.Loop.RunFor(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))));
                case "help": return Help;
                default: return $"unknown command: {verb}\n{Help}";
            }
        }

        public const string Help =
            "commands: show | tap N | type N text | select N | toggle N | back | answer TEXT (yes/no, or a button's text) |\n" +
            "          push KEY [opened] | link URI | photo PATH | internet on|off | wait SECONDS | quit\n" +
            "          (tap, select and toggle also take a text shown on the line instead of N, type a quoted one;\n" +
            "          quote a number: select \"2022\", type \"00000-000\" 01310-100)\n";

        /// <summary>The number of the first line whose text contains text, or 0.</summary>
        public int Find(string text) => lines.FindIndex(l => l.Text.Contains(text)) + 1;

        /// <summary>Runs the action on the UI thread, then the UI loop until idle; returns the URLs
        /// opened meanwhile, a crash if one happened, and the screen.</summary>
        public string Run(Action action) => OnUiThread(action);

        string OnUiThread(Action action)
        {
            var output = new StringBuilder();
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        try
                        {
                            action();
                            if (!RunUntilIdle())
                                output.AppendLine($"(the app was still busy after {MaxWait.TotalSeconds} s)");
                        }
                        catch (Exception e) when (!(e is PhoneException))
                        {
                            output.AppendLine("THE APP CRASHED: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
                        }
                        catch (PhoneException e)
                        {
                            output.AppendLine(e.Message);
                        }
                        foreach (var uri in OpenedSinceLastTime())
                            output.AppendLine("opened outside the app: " + uri.AbsoluteUri);
                        if (HeadlessDevice.Finished)
                            output.AppendLine("(the app has closed)");
                        else
                            output.Append(ReadScreen());
                    }
                    catch (Exception e)
                    {
                        output.AppendLine("could not read the screen: " + e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            return output.ToString();
        }

        /// <summary>Runs the UI loop until the app is idle, waiting out its HTTP requests and UI
        /// timers as a user waits out a spinner or a pause; false when MaxWait passed first.</summary>
        bool RunUntilIdle()
        {
            var end = Environment.TickCount64 + (long)MaxWait.TotalMilliseconds;
            while (true)
            {
                var left = end - Environment.TickCount64;
                if (left <= 0 || !HeadlessDevice.Loop.RunUntilIdle(Quiet, TimeSpan.FromMilliseconds(left)))
                    return false;
                if (waits.Idle(Quiet))
                    return true;
            }
        }

        IEnumerable<Uri> OpenedSinceLastTime()
        {
            var opened = new List<Uri>();
            lock (Launcher.Opened)
            {
                opened.AddRange(Launcher.Opened.Skip(launcherSeen));
                launcherSeen = Launcher.Opened.Count;
            }
            lock (HeadlessDevice.OpenedUris)
            {
                opened.AddRange(HeadlessDevice.OpenedUris.Skip(openUriSeen));
                openUriSeen = HeadlessDevice.OpenedUris.Count;
            }
            return opened;
        }

        /// <summary>A line number, or a text: the last line showing just it, else the last containing it (the innermost, for
        /// a text shown inside a tappable frame or an item), so a session can be repeated.</summary>
        int LineNumber(string text)
        {
            if (int.TryParse(text, out var n))
                return n;
            if (text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\""))
                text = text.Substring(1, text.Length - 2);
            var line = lines.LastOrDefault(l => string.Equals(l.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? lines.LastOrDefault(l => l.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            return line?.Number ?? throw new PhoneException($"no line shows '{text}'");
        }

        Line LineAt(int n) => n >= 1 && n <= lines.Count ? lines[n - 1] : throw new PhoneException($"there is no line {n} (the screen has {lines.Count})");

        #region Actions

        /// <summary>A finger on line n: the element there, or the nearest one around it that
        /// takes a tap, handles it.</summary>
        void Tap(int n)
        {
            var line = LineAt(n);
            if (line.Kind == LineKind.DialogButton)
            {
                Answer(line.Text);
                return;
            }
            if (line.Kind == LineKind.PickerItem)
            {
                SelectPickerItem(line);
                return;
            }
            if (line.Element is ToolbarItem toolbarItem)
            {
                if (!toolbarItem.IsEnabled)
                    throw new PhoneException($"line {n} is disabled");
                ((IMenuItemController)toolbarItem).Activate();
                return;
            }
            if (line.Span != null && line.Span.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                foreach (var tap in line.Span.GestureRecognizers.OfType<TapGestureRecognizer>())
                    tap.SendTapped((View)line.Element);
                return;
            }

            for (Element e = line.Element; e != null; e = e.Parent)
            {
                if (e is Page)
                    break;
                if (e is VisualElement visual && !visual.IsEnabled)
                    throw new PhoneException($"line {n} is disabled");
                switch (e)
                {
                    case Button button:
                        button.SendClicked();
                        return;
                    case ImageButton imageButton:
                        imageButton.SendClicked();
                        return;
                    case Switch _:
                    case CheckBox _:
                        Toggle(n);
                        return;
                    case InputView _:
                        return; // the keyboard opens: use type
                    case Cell cell when cell.Parent is ListView list:
                        TapRow(list, cell);
                        return;
                }
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    // Every tap recognizer fires on a single tap, whatever its
                    // NumberOfTapsRequired. On a phone, a recognizer that needs two taps waits for
                    // a double tap.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    return;
                }
                if (e is View itemView && e.Parent is ItemsView items)
                {
                    SelectItem(items, itemView);
                    return;
                }
            }
            throw new PhoneException($"nothing on line {n} takes a tap");
        }

        /// <summary>Types text into the entry, editor or search bar on line n and presses the
        /// keyboard's done key; on a picker chooses the item with that text; on a date picker,
        /// slider or stepper sets the value.</summary>
        void Type(int n, string text)
        {
            var line = LineAt(n);
            var controller = (IElementController)line.Element;
            switch (line.Element)
            {
                case InputView input when input is Entry || input is Editor:
                    if (!input.IsEnabled || input.IsReadOnly)
                        throw new PhoneException($"line {n} does not take text");
                    if (text.Length > input.MaxLength)
                        text = text.Substring(0, input.MaxLength);
                    // The whole text is set in one change, so TextChanged fires once, with the old
                    // and the new text. A phone's keyboard changes the text one key at a time and
                    // raises TextChanged for each key.
                    controller.SetValueFromRenderer(input is Entry ? Entry.TextProperty : Editor.TextProperty, text);
                    (input as Entry)?.SendCompleted();
                    (input as Editor)?.SendCompleted();
                    return;
                case SearchBar search:
                    controller.SetValueFromRenderer(SearchBar.TextProperty, text);
                    search.OnSearchButtonPressed();
                    return;
                case Picker picker:
                    var index = PickerItems(picker).FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        throw new PhoneException($"the picker on line {n} has no item '{text}'");
                    controller.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                    return;
                case DatePicker _:
                    if (!DateTime.TryParse(text, new CultureInfo("pt-BR"), DateTimeStyles.None, out var date))
                        throw new PhoneException($"not a date: '{text}' (e.g. 25/12/1990)");
                    controller.SetValueFromRenderer(DatePicker.DateProperty, date.Date);
                    return;
                case Slider _:
                    controller.SetValueFromRenderer(Slider.ValueProperty, double.Parse(text, CultureInfo.InvariantCulture));
                    return;
                case Stepper _:
                    controller.SetValueFromRenderer(Stepper.ValueProperty, double.Parse(text, CultureInfo.InvariantCulture));
                    return;
            }
            throw new PhoneException($"line {n} does not take text");
        }

        /// <summary>Selects the list or collection item on line n (or around it), or the picker
        /// item on line n.</summary>
        void Select(int n)
        {
            var line = LineAt(n);
            if (line.Kind == LineKind.PickerItem)
            {
                SelectPickerItem(line);
                return;
            }
            for (Element e = line.Element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is Cell cell && cell.Parent is ListView list)
                {
                    TapRow(list, cell);
                    return;
                }
                if (e is View itemView && e.Parent is ItemsView items)
                {
                    SelectItem(items, itemView);
                    return;
                }
            }
            throw new PhoneException($"line {n} is not a list item");
        }

        void Toggle(int n)
        {
            var line = LineAt(n);
            if (line.Element is VisualElement visual && !visual.IsEnabled)
                throw new PhoneException($"line {n} is disabled");
            var controller = (IElementController)line.Element;
            switch (line.Element)
            {
                case Switch s:
                    controller.SetValueFromRenderer(Switch.IsToggledProperty, !s.IsToggled);
                    return;
                case CheckBox c:
                    controller.SetValueFromRenderer(CheckBox.IsCheckedProperty, !c.IsChecked);
                    return;
                case SwitchCell sc:
                    sc.On = !sc.On;
                    return;
            }
            throw new PhoneException($"line {n} is not a switch or a checkbox");
        }

        /// <summary>Answers the dialog on top: an alert with yes/no (or its buttons' text), an
        /// action sheet with one of its buttons' text.</summary>
        void Answer(string text)
        {
            var dialog = HeadlessDevice.PendingDialogs.LastOrDefault() ?? throw new PhoneException("no alert or action sheet is open");
            bool Is(string button) => button != null && string.Equals(button.Trim(), text, StringComparison.OrdinalIgnoreCase);
            if (dialog is AlertArguments alert)
            {
                // Here "yes" and "no" stand for accept and cancel, whatever the buttons say. A
                // phone's dialog only takes its own labelled buttons.
                if (Is(alert.Accept) || Is("yes"))
                    alert.SetResult(true);
                else if (Is(alert.Cancel) || Is("no"))
                    alert.SetResult(false);
                else
                    throw new PhoneException($"the alert's buttons are: {string.Join(", ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}");
                return;
            }
            var sheet = (ActionSheetArguments)dialog;
            var choice = new[] { sheet.Cancel, sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).FirstOrDefault(Is);
            if (choice == null)
                throw new PhoneException($"the action sheet's buttons are: {string.Join(", ", ButtonsOf(sheet))}");
            sheet.SetResult(choice);
        }

        /// <summary>A result-ready push from the push service: it arrives while the app is open,
        /// or (opened) the user taps it in the notification tray.</summary>
        void Push(string key, bool opened)
        {
            var notification = new Notification { additionalData = new Dictionary<string, object> { ["ChaveResultadoPronto"] = key } };
            if (opened)
                OneSignal.Default.DeliverOpened(notification);
            else if (OneSignal.Default.DeliverForeground(notification) == null)
                Console.WriteLine("(the app held the notification back)");
        }

        void TapRow(ListView list, Cell cell)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    var i = group.IndexOf(cell);
                    if (i >= 0)
                    {
                        list.NotifyRowTapped(g, i, cell);
                        return;
                    }
                }
            }
            list.NotifyRowTapped(items.IndexOf(cell), cell);
        }

        static void SelectItem(ItemsView items, View itemView)
        {
            if (!(items is SelectableItemsView selectable))
                return;
            var item = itemView.BindingContext;
            switch (selectable.SelectionMode)
            {
                case SelectionMode.Single:
                    selectable.SelectedItem = item;
                    break;
                case SelectionMode.Multiple:
                    if (!selectable.SelectedItems.Remove(item))
                        selectable.SelectedItems.Add(item);
                    break;
            }
        }

        void SelectPickerItem(Line line)
        {
            var picker = (Picker)line.Element;
            if (!picker.IsEnabled)
                throw new PhoneException("the picker is disabled");
            ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, line.Index);
        }

        #endregion

        #region Reading the screen

        /// <summary>Reads the page on top (and the dialog over it) into numbered lines.</summary>
        public string ReadScreen()
        {
            lines = new List<Line>();
            var page = HeadlessDevice.TopPage;
            if (page == null)
                return "(no page)\n";

            var navigation = page.Parent as NavigationPage;
            var header = $"=== {page.GetType().Name}";
            if (!string.IsNullOrEmpty(page.Title))
                header += $" \"{page.Title}\"";
            if (Application.Current?.MainPage?.Navigation.ModalStack.Count > 0)
                header += " (modal)";
            if (navigation != null && NavigationPage.GetHasNavigationBar(page))
            {
                if (page.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(page))
                    header += " [<- back]";
                var titleView = NavigationPage.GetTitleView(page);
                if (titleView != null)
                    Visit(titleView, 0);
                foreach (var item in page.ToolbarItems)
                    Add(LineKind.Tappable, item, 0, $"toolbar item {Quote(item.Text)}{(item.IsEnabled ? "" : " (disabled)")}");
            }
            if (page.IsBusy)
                header += " (busy)";

            Visit(page, 0);

            var dialog = HeadlessDevice.PendingDialogs.LastOrDefault();
            if (dialog is AlertArguments alert)
            {
                Add(LineKind.Text, null, 0, $"--- alert {Quote(alert.Title)}: {alert.Message}");
                foreach (var button in new[] { alert.Accept, alert.Cancel }.Where(b => b != null))
                    Add(LineKind.DialogButton, null, 1, button);
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                Add(LineKind.Text, null, 0, $"--- action sheet {Quote(sheet.Title)}");
                foreach (var button in ButtonsOf(sheet))
                    Add(LineKind.DialogButton, null, 1, button);
            }

            var text = new StringBuilder(header + " ===\n");
            var width = lines.Count.ToString().Length;
            for (var i = 0; i < lines.Count; i++)
                text.Append(i + 1).Append(' ', width - (i + 1).ToString().Length + 1).Append(' ', lines[i].Depth * 2).AppendLine(lines[i].Text);
            return text.ToString();
        }

        static IEnumerable<string> ButtonsOf(ActionSheetArguments sheet) =>
            (sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);

        Line Add(LineKind kind, Element element, int depth, string text)
        {
            var line = new Line { Number = lines.Count + 1, Kind = kind, Element = element, Depth = depth, Text = Regex.Replace(text, @"\s*\n\s*", " ") };
            lines.Add(line);
            return line;
        }

        void Visit(Element element, int depth)
        {
            // Only IsVisible hides an element. An element that is scrolled out of sight, clipped,
            // transparent or covered by another is still read here and can be acted on, unlike on
            // a phone.
            if (element == null || element is VisualElement v && !v.IsVisible)
                return;

            var tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            var tap = tappable ? " (tap)" : "";
            switch (element)
            {
                case ContentPage page:
                    Visit(page.Content, depth);
                    return;
                case Page _:
                    return;
                case Label label:
                    var spans = label.FormattedText?.Spans;
                    if (!tappable && string.IsNullOrWhiteSpace(spans != null ? string.Concat(spans.Select(s => s.Text)) : label.Text))
                        return;
                    Add(tappable ? LineKind.Tappable : LineKind.Text, label, depth, (spans != null ? string.Concat(spans.Select(s => s.Text)) : Transformed(label.Text, label.TextTransform)) + tap);
                    foreach (var span in spans ?? Enumerable.Empty<Span>())
                        if (span.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                            Add(LineKind.Tappable, label, depth + 1, $"link {Quote(span.Text)}").Span = span;
                    return;
                case Button button:
                    Add(LineKind.Tappable, button, depth, $"button {Quote(Transformed(button.Text, button.TextTransform))}{Disabled(button)}");
                    return;
                case ImageButton imageButton:
                    Add(LineKind.Tappable, imageButton, depth, $"image button {SourceOf(imageButton.Source)}{Disabled(imageButton)}");
                    return;
                case Entry entry:
                    // A password entry's text is shown as typed, followed by a mark. A phone shows
                    // it masked.
                    Add(LineKind.Input, entry, depth, $"entry [{entry.Placeholder}] {Quote(entry.Text)}{(entry.IsPassword ? " (password)" : "")}{Disabled(entry)}{(entry.IsReadOnly ? " (read-only)" : "")}{Focused(entry)}");
                    return;
                case Editor editor:
                    Add(LineKind.Input, editor, depth, $"editor [{editor.Placeholder}] {Quote(editor.Text)}{Disabled(editor)}{Focused(editor)}");
                    return;
                case SearchBar search:
                    Add(LineKind.Input, search, depth, $"search [{search.Placeholder}] {Quote(search.Text)}{Focused(search)}");
                    return;
                case Switch toggle:
                    Add(LineKind.Toggle, toggle, depth, $"switch {(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}");
                    return;
                case CheckBox check:
                    Add(LineKind.Toggle, check, depth, $"checkbox {(check.IsChecked ? "[x]" : "[ ]")}{Disabled(check)}");
                    return;
                case Picker picker:
                    Add(LineKind.Input, picker, depth, $"picker {Quote(picker.Title)}: {Quote(picker.SelectedIndex >= 0 ? PickerItems(picker).ElementAtOrDefault(picker.SelectedIndex) : null)}{Disabled(picker)}");
                    var options = PickerItems(picker);
                    // Every option is listed under the picker at all times, so one tap or select
                    // chooses it. On a phone, the options appear only in the dialog that the
                    // picker opens.
                    for (var i = 0; i < options.Count; i++)
                        Add(LineKind.PickerItem, picker, depth + 1, $"option {Quote(options[i])}{(i == picker.SelectedIndex ? " (selected)" : "")}").Index = i;
                    return;
                case DatePicker date:
                    Add(LineKind.Input, date, depth, $"date {date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "dd/MM/yyyy" : date.Format, new CultureInfo("pt-BR"))}{Disabled(date)}");
                    return;
                case TimePicker time:
                    // A time picker is read as plain text, and Type has no case for it, so its
                    // time cannot be changed here. On a phone, a tap opens a time dialog.
                    Add(LineKind.Text, time, depth, $"time {time.Time}");
                    return;
                case Slider slider:
                    Add(LineKind.Input, slider, depth, $"slider {slider.Value} ({slider.Minimum}..{slider.Maximum}){Disabled(slider)}");
                    return;
                case Stepper stepper:
                    Add(LineKind.Input, stepper, depth, $"stepper {stepper.Value} ({stepper.Minimum}..{stepper.Maximum})");
                    return;
                case WebView web:
                    var loaded = HeadlessDevice.LoadedUrl(web);
                    Add(LineKind.Text, web, depth, "web view " + (web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource html ? $"(html, {html.Html?.Length ?? 0} characters)" : "(empty)")
                        + (loaded != null ? $" (its renderer loaded {loaded})" : ""));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Add(LineKind.Text, indicator, depth, "(loading...)");
                    return;
                case ProgressBar progress:
                    Add(LineKind.Text, progress, depth, $"progress {progress.Progress:P0}");
                    return;
                case Image image:
                    Add(tappable ? LineKind.Tappable : LineKind.Text, image, depth, $"image {SourceOf(image.Source)}{tap}");
                    return;
                case CachedImage cached:
                    Add(tappable ? LineKind.Tappable : LineKind.Text, cached, depth, $"image {SourceOf(cached.Source)}{tap}");
                    return;
                case AnimationView animation:
                    Add(tappable ? LineKind.Tappable : LineKind.Text, animation, depth, $"animation {animation.Animation}{tap}");
                    return;
                case ListView list:
                    VisitList(list, depth);
                    return;
                case ItemsView items:
                    VisitItems(items, depth);
                    return;
            }

            // Layouts and content views: their children, under a line of their own when they take a tap.
            var childDepth = depth;
            if (tappable)
            {
                Add(LineKind.Tappable, element, depth, $"{element.GetType().Name.ToLowerInvariant()}{tap}: {Summary(element)}");
                childDepth++;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Visit(child, childDepth);
        }

        void VisitList(ListView list, int depth)
        {
            VisitHeader(list.Header, list.HeaderTemplate, depth);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    if (group.HeaderContent != null)
                        VisitCell(group.HeaderContent, depth, "group");
                    for (var i = 0; i < group.Count; i++)
                        VisitCell(group[i], depth + 1, "item");
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++)
                    VisitCell(items[i], depth, "item");
            }
            VisitHeader(list.Footer, list.FooterTemplate, depth);
        }

        void VisitCell(Cell cell, int depth, string kind)
        {
            if (!cell.IsEnabled)
                kind += " (disabled)";
            if (cell.Parent is ListView list && list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext))
                kind += " (selected)";
            switch (cell)
            {
                case ViewCell viewCell:
                    Add(LineKind.ListItem, cell, depth, $"{kind}: {Summary(viewCell.View)}");
                    Visit(viewCell.View, depth + 1);
                    break;
                case TextCell text:
                    Add(LineKind.ListItem, cell, depth, $"{kind}: {text.Text}{(string.IsNullOrEmpty(text.Detail) ? "" : " / " + text.Detail)}");
                    break;
                case SwitchCell switchCell:
                    Add(LineKind.Toggle, cell, depth, $"{kind}: {switchCell.Text} switch {(switchCell.On ? "on" : "off")}");
                    break;
                case EntryCell entryCell:
                    Add(LineKind.ListItem, cell, depth, $"{kind}: {entryCell.Label} [{entryCell.Placeholder}] {Quote(entryCell.Text)}");
                    break;
                default:
                    Add(LineKind.ListItem, cell, depth, $"{kind}: {cell.BindingContext}");
                    break;
            }
        }

        void VisitItems(ItemsView items, int depth)
        {
            var structured = items as StructuredItemsView;
            // As the renderer does, a header or footer view joins the items view and takes its binding context.
            foreach (var view in new[] { structured?.Header, structured?.Footer }.OfType<View>().Where(v => v.Parent == null))
                items.AddLogicalChild(view);
            VisitHeader(structured?.Header, structured?.HeaderTemplate, depth);

            // Each item is given a view and read, whether it would be on screen or not. On
            // Android, a CollectionView realizes only the items in sight and recycles their views.
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (!itemViews.TryGetValue(items, out var views))
                itemViews[items] = views = new List<(object, View)>();
            var grouped = (items as GroupableItemsView)?.IsGrouped == true;
            var index = 0;

            View ViewFor(object item, DataTemplate template)
            {
                if (index < views.Count && Equals(views[index].Item, item) && views[index].View != null)
                    return views[index++].View;
                if (template is DataTemplateSelector selector)
                    template = selector.SelectTemplate(item, items);
                var created = template?.CreateContent() as View;
                if (created != null)
                {
                    created.BindingContext = item;
                    items.AddLogicalChild(created);
                }
                if (index < views.Count)
                {
                    if (views[index].View != null)
                        items.RemoveLogicalChild(views[index].View);
                    views[index] = (item, created);
                }
                else
                    views.Add((item, created));
                index++;
                return created;
            }

            void Show(object item, DataTemplate template, int itemDepth, string kind)
            {
                var view = ViewFor(item, template);
                if (items is SelectableItemsView selectable && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true))
                    kind += " (selected)";
                var line = Add(LineKind.ListItem, view ?? (Element)items, itemDepth, $"{kind}: {(view != null ? Summary(view) : item?.ToString())}");
                line.Item = item;
                if (view != null)
                    Visit(view, itemDepth + 1);
            }

            if (source.Count == 0)
            {
                if (items.EmptyView is View emptyView)
                    Visit(emptyView, depth);
                else if (items.EmptyView != null)
                    Add(LineKind.Text, items, depth, items.EmptyView.ToString());
            }
            foreach (var item in source)
            {
                if (grouped && item is IEnumerable group && !(item is string))
                {
                    var groupable = (GroupableItemsView)items;
                    if (groupable.GroupHeaderTemplate != null)
                        Show(item, groupable.GroupHeaderTemplate, depth, "group");
                    foreach (var inner in group)
                        Show(inner, items.ItemTemplate, depth + 1, "item");
                }
                else
                    Show(item, items.ItemTemplate, depth, "item");
            }
            for (var i = index; i < views.Count; i++)
                if (views[i].View != null)
                    items.RemoveLogicalChild(views[i].View);
            views.RemoveRange(index, views.Count - index);

            VisitHeader(structured?.Footer, structured?.FooterTemplate, depth);
        }

        void VisitHeader(object header, DataTemplate template, int depth)
        {
            if (header is View view)
                Visit(view, depth);
            else if (template?.CreateContent() is View templated)
            {
                templated.BindingContext = header;
                Visit(templated, depth);
            }
            else if (header is string text && text.Length > 0)
                Add(LineKind.Text, null, depth, text);
        }

        /// <summary>The visible texts inside an element, for the line of a tappable container or
        /// a list item.</summary>
        static string Summary(Element element)
        {
            var texts = new List<string>();
            void Collect(Element e)
            {
                if (e == null || e is VisualElement v && !v.IsVisible)
                    return;
                switch (e)
                {
                    case Label label:
                        texts.Add(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
                        return;
                    case Button button:
                        texts.Add(button.Text);
                        return;
                    case Entry entry:
                        texts.Add(entry.Text ?? entry.Placeholder);
                        return;
                    case ItemsView _:
                    case ListView _:
                        return;
                }
                foreach (var child in ((IElementController)e).LogicalChildren)
                    Collect(child);
            }
            Collect(element);
            var summary = string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => Regex.Replace(t.Trim(), @"\s+", " ")));
            return summary.Length > 100 ? summary.Substring(0, 97) + "..." : summary;
        }

        static List<string> PickerItems(Picker picker)
        {
            if (picker.ItemsSource == null)
                return picker.Items.ToList();
            return picker.ItemsSource.Cast<object>().Select(item => picker.ItemDisplayBinding != null ? Displayed(picker, item) : item?.ToString()).ToList();
        }

        /// <summary>An item's text through the picker's ItemDisplayBinding, as the picker shows it.</summary>
        static string Displayed(Picker picker, object item)
        {
            var probe = new Label { BindingContext = item };
            var binding = picker.ItemDisplayBinding;
            probe.SetBinding(Label.TextProperty, binding is Binding b ? new Binding(b.Path, b.Mode, b.Converter, b.ConverterParameter, b.StringFormat) : binding);
            return probe.Text;
        }

        static string SourceOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return "(none)";
                default: return $"({source.GetType().Name})";
            }
        }

        static string Transformed(string text, TextTransform transform) =>
            text == null ? "" : transform == TextTransform.Uppercase ? text.ToUpperInvariant() : transform == TextTransform.Lowercase ? text.ToLowerInvariant() : text;

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static string Focused(VisualElement element) => HeadlessDevice.HasFocus(element) ? " (focused)" : "";

        static string Quote(string text) => text == null ? "\"\"" : $"\"{text}\"";

        #endregion

        /// <summary>
        /// What the app waits on besides UI work: its HTTP requests (System.Net.Http's diagnostic
        /// events) and the Task.Delay timers its UI thread started (the TPL's event source), and
        /// when the last one ended (its answer may still be on its way to the UI thread). The
        /// SignalR client's GETs are left out: they receive the live channel, and a long poll stays
        /// open while the app is.
        /// </summary>
        class Waits : EventListener, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            readonly ConcurrentDictionary<object, bool> pending = new ConcurrentDictionary<object, bool>();
            long lastEnded;

            public Waits() => DiagnosticListener.AllListeners.Subscribe(this);

            public bool Idle(TimeSpan quiet) => pending.IsEmpty && Environment.TickCount64 - Interlocked.Read(ref lastEnded) >= quiet.TotalMilliseconds;

            void Ended(object wait)
            {
                if (!pending.ContainsKey(wait))
                    return;
                Interlocked.Exchange(ref lastEnded, Environment.TickCount64);
                pending.TryRemove(wait, out _);
            }

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Threading.Tasks.TplEventSource")
                    EnableEvents(source, EventLevel.Informational, (EventKeywords)8); // AsyncCausalityOperation
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "TraceOperationBegin" && (string)e.Payload[1] == "Task.Delay" && HeadlessDevice.Loop?.IsUiThread == true)
                    pending[e.Payload[0]] = true;
                else if (e.EventName == "TraceOperationEnd")
                    Ended(e.Payload[0]);
            }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (!(e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) is HttpRequestMessage request))
                    return;
                if (e.Key == "System.Net.Http.HttpRequestOut.Start" && !(request.Method == HttpMethod.Get && request.Headers.UserAgent.ToString().Contains("SignalR")))
                    pending[request] = true;
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Ended(request);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        /// <summary>A user mistake (no such line, nothing to tap): shown, not a crash.</summary>
        class PhoneException : Exception
        {
            public PhoneException(string message) : base(message)
            {
            }
        }
    }

    public enum LineKind
    {
        Text,
        Tappable,
        Input,
        Toggle,
        ListItem,
        PickerItem,
        DialogButton
    }

    /// <summary>One numbered line of the screen and the element it shows.</summary>
    public class Line
    {
        public int Number { get; set; }
        public LineKind Kind { get; set; }
        public Element Element { get; set; }
        public string Text { get; set; }
        public int Depth { get; set; }
        /// <summary>The tappable span of a label (a link in the text).</summary>
        public Span Span { get; set; }
        /// <summary>A picker option's index.</summary>
        public int Index { get; set; }
        /// <summary>A collection item's data.</summary>
        public object Item { get; set; }

        public override string ToString() => $"{Number} {Text}";
    }
}
