// Stand-in for the Android renderers: draws the shown page as text, one element a line, and gives
// each element the user can act on a numeric handle. Lists get their rows built from their item
// templates as a RecyclerView adapter would; inputs take focus as the native views would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms.Platform.ConsoleHost
{
    public partial class ConsoleScreen
    {
        // XamEffects' Commands.Tap (a command attached to a layout) is a tap as well.
        static readonly BindableProperty XamEffectsTap = XamEffectsCommand("TapProperty");
        static readonly BindableProperty XamEffectsTapParameter = XamEffectsCommand("TapParameterProperty");

        readonly ConditionalWeakTable<ItemsView, List<ItemRow>> _rows = new ConditionalWeakTable<ItemsView, List<ItemRow>>();
        readonly ConditionalWeakTable<VisualElement, VisualElement> _focusHooks = new ConditionalWeakTable<VisualElement, VisualElement>();
        VisualElement _focused;
        List<string> _lines;
        List<Target> _handles;
        List<ScrollView> _scrolling;

        string RenderNow()
        {
            ConsolePlatform.SyncPages();
            _lines = new List<string>();
            _handles = new List<Target>();
            _scrolling = new List<ScrollView>();
            var pages = ConsolePlatform.ShownPages();
            if (pages.Count == 0)
                _lines.Add("(no page)");
            else
                RenderPage(pages);
            var dialog = TopDialog();
            if (dialog != null)
            {
                _lines.Add($"---- {dialog.Text[0]} ----");
                _lines.AddRange(dialog.Text.Skip(1).Where(t => !string.IsNullOrEmpty(t)).Select(OneLine));
                for (var i = 0; i < (dialog.Choices?.Length ?? 0); i++)
                    _lines.Add($"  {i + 1}) {dialog.Choices[i]}");
            }
            lock (_notices)
                _lines.AddRange(_notices.Select(n => "! " + n));
            _targets = _handles;
            _scrollViews = _scrolling;
            return string.Join(Environment.NewLine, _lines);
        }

        void RenderPage(List<Page> pages)
        {
            var page = pages.Last();
            var title = string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;
            _lines.Add($"=== {title} ===" + (pages.Any(p => p.IsBusy) ? " (busy)" : ""));
            var tabs = pages.OfType<MultiPage<Page>>().LastOrDefault();
            if (tabs != null)
                _lines.Add("tabs: " + string.Join(" | ", tabs.Children.Select(child =>
                    $"[{Handle(new Target { Tap = () => tabs.CurrentPage = child })}] {child.Title}{(child == tabs.CurrentPage ? " *" : "")}")));
            var titleView = NavigationPage.GetTitleView(page);
            if (titleView != null)
                Render(titleView, 0, true);
            if (page is ContentPage content && content.Content != null)
                Render(content.Content, 0, true);
        }

        void Render(Element element, int indent, bool live)
        {
            // An element whose Opacity is 0 or less is left out together with its children and
            // gets no handle, whereas on Android a fully transparent view is still laid out and
            // still takes touches.
            if (Hidden(element))
                return;
            var visual = element as VisualElement;
            var self = live && (visual == null || (visual.IsEnabled && !visual.InputTransparent));
            var inner = ChildrenLive(element, live);
            var tap = self ? TapOf(element) : null;
            switch (element)
            {
                case Label label:
                    Line(indent, tap, Text(label));
                    return;
                case Button button:
                    Line(indent, self ? new Target { Tap = () => Press(button) } : null, $"[ {button.Text} ]" + (self ? "" : " (disabled)"));
                    return;
                case ImageButton imageButton:
                    Line(indent, self ? new Target { Tap = () => Press(imageButton) } : null, $"[ {ImageName(imageButton.Source) ?? "image"} ]");
                    return;
                case Entry entry:
                    Field(entry, indent, self, "entry", entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text);
                    return;
                case Editor editor:
                    Field(editor, indent, self, "editor", editor.Text);
                    return;
                case SearchBar search:
                    Field(search, indent, self, "search", search.Text);
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "(none)";
                    var choices = string.Join(", ", picker.Items.Select((item, i) => $"{i + 1} {item}"));
                    Choice(picker, indent, self, $"picker {picker.Title}: {selected}  ({choices})", value => PickItem(picker, value));
                    return;
                case DatePicker date:
                    // The date is typed as four-digit year, month and day joined by hyphens, read
                    // in the invariant culture; any other form makes ParseExact throw
                    // FormatException inside Pick, and Choice still takes the focus away
                    // afterwards.
                    Choice(date, indent, self, "date: " + date.Date.ToString(date.Format),
                        value => date.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return;
                case TimePicker time:
                    Choice(time, indent, self, "time: " + DateTime.Today.Add(time.Time).ToString(time.Format),
                        value => time.Time = TimeSpan.ParseExact(value, new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture));
                    return;
                case Switch toggle:
                    Line(indent, self ? new Target { Tap = () => toggle.IsToggled = !toggle.IsToggled } : null, "switch: " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case CheckBox check:
                    Line(indent, self ? new Target { Tap = () => check.IsChecked = !check.IsChecked } : null, "check box: " + (check.IsChecked ? "[x]" : "[ ]"));
                    return;
                case RadioButton radio:
                    Line(indent, self ? new Target { Tap = () => radio.IsChecked = true } : null, (radio.IsChecked ? "(o) " : "( ) ") + radio.Content);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Line(indent, null, "(busy)");
                    return;
                case ProgressBar progress:
                    Line(indent, null, $"progress {progress.Progress:P0}");
                    return;
                case Image image:
                    var name = ImageName(image.Source);
                    Line(indent, tap, name != null || tap != null ? $"(img {name ?? "image"})" : null);
                    return;
                case ItemsView items:
                    RenderItems(items, indent, inner);
                    return;
                case ListView list:
                    RenderCells(list, indent, inner);
                    return;
                case ScrollView scroll:
                    _scrolling.Add(scroll);
                    break;
                case RefreshView refresh:
                    // A tap stands in for the pull gesture by setting IsRefreshing to true; no
                    // handle is offered while a refresh is running or when the view is not live.
                    Line(indent, self && !refresh.IsRefreshing ? new Target { Tap = () => refresh.IsRefreshing = true } : null,
                        refresh.IsRefreshing ? "(refreshing)" : "(pull to refresh)");
                    break;
            }
            if (tap != null)
            {
                Line(indent, tap, Summary(element));
                foreach (var child in Children(element))
                    RenderActionable(child, indent + 1, inner);
                return;
            }
            var rows = element is Layout && BindableLayout.GetItemsSource(element) != null;
            foreach (var child in Children(element))
            {
                if (rows)
                    ListRow(indent, () => Render(child, indent + 1, inner));
                else
                    Render(child, indent, inner);
            }
        }

        /// <summary>Inside a tappable element only what takes input of its own gets a line.</summary>
        void RenderActionable(Element element, int indent, bool live)
        {
            if (Hidden(element))
                return;
            if (Interactive(element))
            {
                Render(element, indent, live);
                return;
            }
            foreach (var child in Children(element))
                RenderActionable(child, indent, ChildrenLive(element, live));
        }

        /// <summary>CollectionView and CarouselView rows, made from the item template once per item.</summary>
        void RenderItems(ItemsView items, int indent, bool live)
        {
            var rows = Rows(items);
            if (rows.Count == 0)
            {
                if (items.EmptyView is View empty)
                {
                    if (empty.Parent == null)
                        items.AddLogicalChild(empty);
                    Render(empty, indent, live);
                }
                else
                    Line(indent, null, items.EmptyView?.ToString());
                return;
            }
            var selectable = live ? items as SelectableItemsView : null;
            if (selectable?.SelectionMode == SelectionMode.None)
                selectable = null;
            foreach (var row in rows)
            {
                ListRow(indent, () =>
                {
                    if (selectable == null || TapOf(row.View) != null)
                    {
                        Render(row.View, indent + 1, live);
                        return;
                    }
                    var selected = selectable.SelectionMode == SelectionMode.Single
                        ? Equals(selectable.SelectedItem, row.Item)
                        : selectable.SelectedItems.Contains(row.Item);
                    Line(indent + 1, new Target { Tap = () => Select(selectable, row.Item) }, (selected ? "* " : "") + Summary(row.View));
                    foreach (var child in Children(row.View))
                        RenderActionable(child, indent + 2, live);
                });
            }
        }

        /// <summary>
        /// Unlike a RecyclerView adapter, which builds views only for the rows on screen and
        /// rebinds them to other items, every item gets a view here, and a view is kept only for an
        /// item Equal to an earlier one. For example, with old rows A, C and new items A, A, B, the
        /// first A keeps its view, the second A and B get new views from the template, and C's view
        /// is removed as a logical child.
        /// </summary>
        List<ItemRow> Rows(ItemsView items)
        {
            var old = _rows.GetValue(items, _ => new List<ItemRow>());
            var rows = new List<ItemRow>();
            foreach (var item in items.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var reused = old.FindIndex(r => Equals(r.Item, item));
                if (reused >= 0)
                {
                    var view = old[reused].View;
                    view.BindingContext = item;
                    rows.Add(new ItemRow(item, view));
                    old.RemoveAt(reused);
                    continue;
                }
                var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                var made = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                made.BindingContext = item;
                items.AddLogicalChild(made);
                rows.Add(new ItemRow(item, made));
            }
            foreach (var gone in old)
                items.RemoveLogicalChild(gone.View);
            old.Clear();
            old.AddRange(rows);
            return rows;
        }

        static void Select(SelectableItemsView items, object item)
        {
            if (items.SelectionMode == SelectionMode.Single)
                items.SelectedItem = item;
            else if (!items.SelectedItems.Remove(item))
                items.SelectedItems.Add(item);
        }

        /// <summary>ListView rows (not grouped): a tap selects the row and raises ItemTapped.</summary>
        void RenderCells(ListView list, int indent, bool live)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                var index = i;
                var cell = cells[i];
                var tap = live && cell.IsEnabled ? new Target { Tap = () => list.NotifyRowTapped(index, cell) } : null;
                ListRow(indent, () =>
                {
                    if (cell is TextCell text)
                        Line(indent + 1, tap, string.Join(" | ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t))));
                    else if (cell is ViewCell viewCell && viewCell.View != null && (tap == null || TapOf(viewCell.View) != null))
                        Render(viewCell.View, indent + 1, live);
                    else if (cell is ViewCell tappable && tappable.View != null)
                    {
                        Line(indent + 1, tap, Summary(tappable.View));
                        foreach (var child in Children(tappable.View))
                            RenderActionable(child, indent + 2, live);
                    }
                });
            }
        }

        /// <summary>Renders one row one level deeper and marks its first line with "- ".</summary>
        void ListRow(int indent, Action render)
        {
            var first = _lines.Count;
            render();
            if (_lines.Count > first)
            {
                var line = _lines[first];
                _lines[first] = line.Substring(0, indent * 2) + "- " + line.Substring(indent * 2 + 2);
            }
        }

        void Field(InputView view, int indent, bool live, string kind, string text)
        {
            HookFocus(view);
            var target = live ? new Target { Tap = () => Focus(view, true), Type = value => TypeInto(view, value) } : null;
            var shown = !string.IsNullOrEmpty(text) ? OneLine(text) : !string.IsNullOrEmpty(view.Placeholder) ? $"({view.Placeholder})" : "(empty)";
            Line(indent, target, $"{kind}: {shown}");
        }

        /// <summary>As the native editors: focus, the text, then Enter (Completed or the search); the focus then leaves.</summary>
        void TypeInto(InputView view, string text)
        {
            Focus(view, true);
            // The value replaces the whole text rather than being inserted at a cursor, and text
            // longer than MaxLength is cut to that length; Completed, or the search, is sent even
            // when the text did not change.
            view.Text = text.Length > view.MaxLength ? text.Substring(0, view.MaxLength) : text;
            Focus(view, false);
            switch (view)
            {
                case Entry entry:
                    entry.SendCompleted();
                    break;
                case Editor editor:
                    editor.SendCompleted();
                    break;
                case SearchBar search:
                    search.OnSearchButtonPressed();
                    break;
            }
        }

        /// <summary>A picker opens its dialog focused and closes it unfocused.</summary>
        void Choice(View view, int indent, bool live, string text, Action<string> pick)
        {
            HookFocus(view);
            var target = live
                ? new Target
                {
                    Pick = value =>
                    {
                        Focus(view, true);
                        try
                        {
                            pick(value);
                        }
                        finally
                        {
                            Focus(view, false);
                        }
                    }
                }
                : null;
            Line(indent, target, text);
        }

        /// <summary>
        /// Unlike the Android picker dialog, a pick is typed. An item's text, matched ignoring
        /// case, is tried first, then a number from 1 to the item count. For items Red and Green,
        /// both "green" and "2" give index 1, while "3" throws and leaves SelectedIndex as it was.
        /// </summary>
        static void PickItem(Picker picker, string value)
        {
            var index = picker.Items.ToList().FindIndex(item => string.Equals(item, value, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(value, out var n) && n >= 1 && n <= picker.Items.Count)
                index = n - 1;
            if (index < 0)
                throw new ArgumentException($"'{value}' is not one of the choices.");
            picker.SelectedIndex = index;
        }

        /// <summary>Focus() and Unfocus() reach the platform through FocusChangeRequested.</summary>
        void HookFocus(VisualElement view)
        {
            if (_focusHooks.TryGetValue(view, out _))
                return;
            _focusHooks.Add(view, view);
            view.FocusChangeRequested += (sender, e) =>
            {
                Focus(view, e.Focus);
                e.Result = true;
            };
        }

        void Focus(VisualElement view, bool on)
        {
            if (on == (_focused == view))
                return;
            if (on && _focused != null)
                Focus(_focused, false);
            _focused = on ? view : null;
            view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, on);
        }

        static void Press(IButtonController button)
        {
            button.SendPressed();
            button.SendReleased();
            button.SendClicked();
        }

        static Target TapOf(Element element)
        {
            if (element is View view)
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                // When any single-tap recognizer exists, only those fire. When a view has only
                // recognizers that need two or more taps, one tap here fires them all, whereas
                // Android waits for that many taps.
                if (taps.Any(t => t.NumberOfTapsRequired <= 1))
                    taps = taps.Where(t => t.NumberOfTapsRequired <= 1).ToList();
                if (taps.Count > 0)
                    return new Target { Tap = () => taps.ForEach(t => t.SendTapped(view)) };
            }
            if (XamEffectsTap == null || !(element.GetValue(XamEffectsTap) is ICommand))
                return null;
            return new Target
            {
                Tap = () =>
                {
                    var command = (ICommand)element.GetValue(XamEffectsTap);
                    var parameter = XamEffectsTapParameter == null ? null : element.GetValue(XamEffectsTapParameter);
                    if (command != null && command.CanExecute(parameter))
                        command.Execute(parameter);
                }
            };
        }

        static bool Interactive(Element element) =>
            element is Button || element is ImageButton || element is InputView || element is Picker || element is DatePicker
            || element is TimePicker || element is Switch || element is CheckBox || element is RadioButton || element is ItemsView
            || element is ListView || TapOf(element) != null;

        /// <summary>The texts inside a tappable element, leaving out what takes input of its own.</summary>
        static string Summary(Element element)
        {
            var parts = new List<string>();
            Collect(element, parts, true);
            return parts.Count > 0 ? string.Join(" | ", parts) : "(tap)";
        }

        static void Collect(Element element, List<string> parts, bool root)
        {
            if (Hidden(element) || (!root && Interactive(element)))
                return;
            var text = element is Label label ? Text(label) : element is Image image && ImageName(image.Source) != null ? $"(img {ImageName(image.Source)})" : null;
            if (!string.IsNullOrEmpty(text))
                parts.Add(text);
            foreach (var child in Children(element))
                Collect(child, parts, false);
        }

        static bool Hidden(Element element) => element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0);

        /// <summary>InputTransparent passes to the children unless the layout says otherwise; IsEnabled does not pass down.</summary>
        static bool ChildrenLive(Element element, bool live) =>
            live && !(element is VisualElement visual && visual.InputTransparent && !(element is Layout layout && !layout.CascadeInputTransparent));

        static IEnumerable<Element> Children(Element element)
        {
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            return element is Grid ? children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c)) : children;
        }

        static string Text(Label label)
        {
            var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            if (label.TextTransform == TextTransform.Uppercase)
                text = text?.ToUpper();
            else if (label.TextTransform == TextTransform.Lowercase)
                text = text?.ToLower();
            return OneLine(text);
        }

        static string OneLine(string text) =>
            text == null ? null : string.Join(" ", text.Split('\n').Select(t => t.Trim()).Where(t => t.Length > 0));

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file when !string.IsNullOrEmpty(file.File):
                    return Path.GetFileNameWithoutExtension(file.File);
                case FontImageSource font:
                    return font.Glyph;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                default:
                    return null;
            }
        }

        void Line(int indent, Target target, string text)
        {
            if (target == null && string.IsNullOrEmpty(text))
                return;
            _lines.Add(new string(' ', indent * 2) + (target != null ? $"[{Handle(target)}] " : "") + text);
        }

        int Handle(Target target)
        {
            _handles.Add(target);
            return _handles.Count;
        }

        static BindableProperty XamEffectsCommand(string field) =>
            Type.GetType("XamEffects.Commands, XamEffects")?.GetField(field, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as BindableProperty;

        sealed class ItemRow
        {
            public ItemRow(object item, View view)
            {
                Item = item;
                View = view;
            }

            public object Item { get; }

            public View View { get; }
        }
    }
}
