// Stand-in for the phone itself: it starts the app without a renderer, prints what the screen
// shows and takes typed touches, one a line (README, "Start").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Microcharts.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace TelescopePhone
{
    public class Phone
    {
        const int IdleMs = 500;
        static Phone current;

        readonly MainLoop loop = new MainLoop();
        Application app;
        Page shown;
        AlertArguments alert;
        ActionSheetArguments sheet;

        static Phone()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), "Xamarin.SendAlert", (page, a) =>
            {
                current.alert = a;
                Console.WriteLine($"alert: {a.Title} | {a.Message} | {string.Join(", ", new[] { a.Accept, a.Cancel }.Where(b => b != null))}");
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Phone), "Xamarin.ShowActionSheet", (page, a) =>
            {
                current.sheet = a;
                var buttons = new[] { a.Cancel, a.Destruction }.Concat(a.Buttons).Where(b => b != null);
                Console.WriteLine($"action sheet: {a.Title} | {string.Join(", ", buttons)}");
            });
        }

        /// <summary>Starts the app as the phone's launcher would and lets it settle.</summary>
        public Phone(Func<Application> createApp)
        {
            current = this;
            Device.PlatformServices = new PlatformServices(loop);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            loop.Run(() => app = createApp(), IdleMs, AfterEach);
        }

        /// <summary>Reads touches until the input ends.</summary>
        public void Run(System.IO.TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
                Do(line);
        }

        /// <summary>One typed touch, then the app runs until its main thread has been idle for half a second.</summary>
        public void Do(string line)
        {
            current = this;
            var words = line.Trim().Split(' ', 2);
            if (words[0] == "wait")
            {
                loop.RunUntilIdle(int.Parse(words[1]), AfterEach);
                return;
            }
            loop.Run(() => Execute(words[0], words.Length > 1 ? words[1] : ""), IdleMs, AfterEach);
        }

        void Execute(string verb, string rest)
        {
            var args = rest.Split(' ', 2);
            string name = args[0], tail = args.Length > 1 ? args[1] : "";
            switch (verb)
            {
                case "": break;
                case "show": Console.Write(Screen()); break;
                // Sets the whole text at once, so TextChanged fires once rather than once per key
                // as it does on a real keyboard.
                case "type": Find<InputView>(name).Text = tail; break;
                case "enter": Find<Entry>(name).SendCompleted(); break;
                case "tap": Tap(Find<Element>(rest)); break;
                case "pick": Find<Picker>(name).SelectedIndex = int.Parse(tail); break;
                case "check": SetChecked(Find<Element>(name), true); break;
                case "uncheck": SetChecked(Find<Element>(name), false); break;
                // Setting SelectedItem raises ItemSelected, but ItemTapped, which a real touch on
                // a row also raises, is never raised here.
                case "select":
                    var list = Find<ListView>(name);
                    list.SelectedItem = Rows(list)[int.Parse(tail)];
                    break;
                case "tapin":
                    var parts = tail.Split(' ', 2);
                    var rowList = Find<ListView>(name);
                    // The row is built afresh from the template and has no parent. A tap therefore
                    // walks up only within that row, unlike a rendered row, which sits inside the
                    // list.
                    var cell = CreateRow(rowList, Rows(rowList)[int.Parse(parts[0])]);
                    Tap(FindIn<Element>(cell, parts[1]) ?? throw new ArgumentException("no " + parts[1] + " in that row"));
                    break;
                case "answer": Answer(rest); break;
                case "scan":
                    (CurrentPage() as ZXingScannerPage ?? throw new InvalidOperationException("no scanner open")).Scan(rest);
                    break;
                case "file": FilePicker.NextFile = rest; break;
                case "flyout": Flyout(rest); break;
                // Pops the stack directly. The Android back button first goes through
                // SendBackButtonPressed, which a page overriding OnBackButtonPressed can refuse.
                case "back": _ = Navigation().PopAsync(); break;
                case "open":
                    var type = app.GetType().Assembly.GetTypes().First(t => t.Name == rest && typeof(Page).IsAssignableFrom(t));
                    _ = Navigation().PushAsync((Page)Activator.CreateInstance(type));
                    break;
                default: Console.WriteLine("unknown touch: " + verb); break;
            }
        }

        INavigation Navigation() => app.MainPage is NavigationPage n ? n.Navigation : CurrentPage().Navigation;

        void Answer(string text)
        {
            // An open action sheet is answered first and takes the text as the chosen button. For
            // an alert, any text other than the accept button's label counts as cancel, unlike a
            // real dialog, which only its buttons can answer.
            if (sheet != null) { var s = sheet; sheet = null; s.SetResult(text); }
            else if (alert != null) { var a = alert; alert = null; a.SetResult(text == a.Accept); }
            else Console.WriteLine("no alert is open");
        }

        void Flyout(string title)
        {
            var shell = (Shell)app.MainPage;
            foreach (var item in shell.Items)
                foreach (var section in item.Items)
                    if (section.Title == title || section.Items.Any(c => c.Title == title))
                    {
                        shell.CurrentItem = item;
                        item.CurrentItem = section;
                        return;
                    }
            Console.WriteLine("no flyout item " + title);
        }

        static void SetChecked(Element e, bool value)
        {
            if (e is RadioButton r) r.IsChecked = value;
            else ((CheckBox)e).IsChecked = value;
        }

        static void Tap(Element e)
        {
            // A disabled button prints a line rather than ignoring the touch silently, as a real
            // one does.
            if (e is Button b) { if (b.IsEnabled) b.SendClicked(); else Console.WriteLine("disabled: " + b.Text); return; }
            for (var v = e as View; v != null; v = v.Parent as View)
            {
                var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    // SendTapped is called through reflection on the first tap recognizer found
                    // from the element up through its parents. NumberOfTapsRequired is never
                    // checked, so a double-tap recognizer fires on a single tap.
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Invoke(tap, new object[] { v });
                    return;
                }
            }
            Console.WriteLine("nothing to tap");
        }

        /// <summary>The page on screen: the top of the navigation stack, or the Shell's current page.</summary>
        Page CurrentPage()
        {
            Page page = app?.MainPage;
            while (true)
            {
                if (page is NavigationPage n) page = n.CurrentPage;
                else if (page is Shell s && s.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController c) page = c.GetOrCreateContent();
                else return page;
            }
        }

        /// <summary>What a renderer would do after each piece of work: enable the pages on screen and report navigation.</summary>
        void AfterEach()
        {
            var page = CurrentPage();
            if (page == null) return;
            foreach (var p in new[] { app.MainPage, page }.Concat(app.MainPage.Navigation.NavigationStack))
                if (p is IVisualElementController c && !c.IsPlatformEnabled)
                    c.IsPlatformEnabled = true;
            if (page != shown)
            {
                shown = page;
                Console.WriteLine("page: " + Title(page));
            }
        }

        static string Title(Page p) => string.IsNullOrEmpty(p.Title) ? p.GetType().Name : p.Title;

        // ---- the text screen ----

        string Screen()
        {
            var sb = new StringBuilder();
            if (app.MainPage is Shell shell)
            {
                var titles = shell.Items.SelectMany(i => i.Items).Select(s => s.Title ?? s.CurrentItem?.Title);
                sb.AppendLine("flyout: " + string.Join(" | ", titles));
            }
            var page = CurrentPage();
            sb.AppendLine("== " + Title(page));
            Names(page);
            Print(page, "", sb);
            return sb.ToString();
        }

        Dictionary<Element, string> names = new Dictionary<Element, string>();

        /// <summary>Field names of the page's elements, for pages built in code.</summary>
        void Names(Page page)
        {
            names = new Dictionary<Element, string>();
            for (var t = page.GetType(); t != null && t != typeof(Page); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (f.GetValue(page) is Element e && !names.ContainsKey(e))
                        names[e] = f.Name;
        }

        string NameOf(Element e) => names.TryGetValue(e, out var n) ? n : e.StyleId;

        void Print(Element e, string indent, StringBuilder sb)
        {
            if (e is VisualElement v && !v.IsVisible) return;
            var line = Describe(e);
            if (line != null) sb.AppendLine(indent + line);
            if (e is ListView list)
            {
                var rows = Rows(list);
                for (int i = 0; i < rows.Count; i++)
                {
                    sb.AppendLine(indent + "  #" + i);
                    Print(CreateRow(list, rows[i]), indent + "    ", sb);
                }
                return;
            }
            foreach (var child in ((IElementController)e).LogicalChildren)
                Print(child, indent, sb);
        }

        string Describe(Element e)
        {
            switch (e)
            {
                case Label l:
                    var text = l.FormattedText?.ToString() ?? l.Text;
                    return string.IsNullOrWhiteSpace(text) ? null : text.Trim();
                case Entry en:
                    return $"[{NameOf(en)}] " + (string.IsNullOrEmpty(en.Text) ? "(" + en.Placeholder + ")" : en.Text);
                case Button b:
                    return $"<{NameOf(b)}: {b.Text}>" + (b.IsEnabled ? "" : " (disabled)");
                case Picker p:
                    return $"{{{NameOf(p)}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")}}}";
                case RadioButton r:
                    return (r.IsChecked ? "(*) " : "( ) ") + $"{NameOf(r)}: {r.Content}";
                case CheckBox c:
                    return (c.IsChecked ? "[x] " : "[ ] ") + NameOf(c);
                case ProgressBar pb:
                    return $"progress {NameOf(pb)}: {pb.Progress:0.00}";
                case ActivityIndicator ai:
                    return ai.IsRunning ? "(busy)" : null;
                case ZXingBarcodeImageView bv:
                    return "barcode: " + bv.BarcodeValue;
                case Image img:
                    return img.Source switch
                    {
                        UriImageSource u => "image: " + u.Uri,
                        FileImageSource f => "image: " + f.File,
                        null => null,
                        _ => "image: (embedded)",
                    };
                case ChartView cv:
                    return "chart: " + string.Join(", ", cv.Chart?.Entries?.Select(x => x.Value) ?? Enumerable.Empty<float>());
                default:
                    return null;
            }
        }

        static IList Rows(ListView list) => list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>A row as its item template draws it, bound to its item.</summary>
        static Element CreateRow(ListView list, object item)
        {
            var template = list.ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(item, list) : list.ItemTemplate;
            if (template == null) return new Label { Text = item?.ToString() };
            var content = (Element)template.CreateContent();
            content.BindingContext = item;
            return content is ViewCell vc ? vc.View : content;
        }

        // ---- finding elements ----

        T Find<T>(string key) where T : class
        {
            var page = CurrentPage();
            Names(page);
            return FindIn<T>(page, key) ?? throw new ArgumentException("no " + key + " on screen");
        }

        /// <summary>An element by its name, or by its text when the key is quoted; visible ones first.</summary>
        T FindIn<T>(Element root, string key) where T : class
        {
            bool byText = key.Length > 1 && key.StartsWith("\"") && key.EndsWith("\"");
            var text = byText ? key.Substring(1, key.Length - 2) : null;
            foreach (var e in Visible(root).Concat(All(root)))
            {
                bool hit = byText
                    ? (e is Button b && b.Text == text) || (e is Label l && l.Text?.Trim() == text)
                    : NameOf(e) == key;
                if (hit && e is T found) return found;
            }
            return null;
        }

        /// <summary>Hidden elements too, after the visible ones: a debug bridge reaches them.</summary>
        static IEnumerable<Element> All(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));

        static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            foreach (var child in ((IElementController)e).LogicalChildren)
                foreach (var d in Visible(child))
                    yield return d;
        }
    }
}
