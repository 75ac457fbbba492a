// Stand-in for the phone's screen and touch: lays out the current page, prints it as text after
// each change, prints alerts, action sheets and prompts and takes the next typed line as the
// answer, and runs the typed commands. It is also the main thread: posted work, timers and the
// awaits of UI code run on it, and typed lines are handed to it once it has settled.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using ColorPicker;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class ConsoleScreen : SynchronizationContext
    {
        /// <summary>
        /// How long the main thread must be idle before the next typed line is handled.
        /// </summary>
        private static readonly TimeSpan Settled = TimeSpan.FromMilliseconds(300);
        private static readonly ConditionalWeakTable<ImageSource, object> pixelSizes = new ConditionalWeakTable<ImageSource, object>();
        private static readonly ConditionalWeakTable<object, View> itemViews = new ConditionalWeakTable<object, View>();
        private static readonly object subscriber = new object();

        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly BlockingCollection<string> typed = new BlockingCollection<string>();
        private readonly Queue<Action<string>> dialogs = new Queue<Action<string>>();
        private Thread mainThread;
        private DateTime lastWork;
        private bool changed = true;
        private bool quit;
        private string printed;
        private Application application;
        private Size size = new Size(720, 1280);

        public static new ConsoleScreen Current { get; internal set; }

        static ConsoleScreen()
        {
            // Any typed line other than the Accept text counts as Cancel, where a phone offers
            // only the two buttons.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
                Current.Ask($"Alert \"{alert.Title}\": {alert.Message} {Buttons(alert.Accept, alert.Cancel)}", answer => alert.SetResult(answer == alert.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, sheet) => {
                var options = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(option => option != null).ToList();
                // A line that names no option gives the Cancel result, or null when the sheet has
                // no Cancel button, where a phone lets only the listed buttons be chosen.
                Current.Ask($"Action sheet \"{sheet.Title}\": {Buttons(options.ToArray())}", answer => sheet.SetResult(options.Contains(answer) ? answer : sheet.Cancel));
            });
            // Typing the Cancel text returns null, as pressing Cancel would, so that text cannot
            // be entered as an answer.
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, prompt) =>
                Current.Ask($"Prompt \"{prompt.Title}\": {prompt.Message} {Buttons(prompt.Accept, prompt.Cancel)} (type the answer)", answer => prompt.SetResult(answer == prompt.Cancel ? null : answer)));
        }

        internal ConsoleScreen()
        {
            BecomeMainThread();
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        /// <summary>
        /// The open modal page, else the page of the Shell's current tab.
        /// </summary>
        public Page CurrentPage => application?.MainPage?.Navigation.ModalStack.LastOrDefault()
            ?? (application?.MainPage is Shell shell ? shell.CurrentPage : application?.MainPage);

        public override void Post(SendOrPostCallback callback, object state) => work.Add(() => callback(state));

        /// <summary>
        /// Shows the application: every element platform-enabled, the first tab's page created.
        /// </summary>
        public void LoadApplication(Application application)
        {
            this.application = application;
            application.DescendantAdded += (sender, e) => Enable(e.Element);
            Enable(application.MainPage);
            if (application.MainPage is Shell shell) ShowTab(shell.CurrentItem.CurrentItem);
        }

        /// <summary>
        /// Reads typed lines from the input until quit or its end; returns the exit code.
        /// </summary>
        public int Run(TextReader input)
        {
            new Thread(() => {
                string line;
                while ((line = input.ReadLine()) != null) typed.Add(line);
                typed.CompleteAdding();
            }) { IsBackground = true }.Start();
            Pump(false);
            return 0;
        }

        /// <summary>
        /// Lines as if typed at the console; Settle() runs them.
        /// </summary>
        public void Type(params string[] lines)
        {
            foreach (string line in lines) typed.Add(line);
        }

        /// <summary>
        /// Runs the main thread until every typed line is handled and the app has settled.
        /// </summary>
        public void Settle() => Pump(true);

        public void Quit() => quit = true;

        private void BecomeMainThread()
        {
            mainThread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        private void Pump(bool untilSettled)
        {
            BecomeMainThread();
            while (!quit) {
                if (work.TryTake(out Action action, 20)) {
                    action();
                    lastWork = DateTime.UtcNow;
                    changed = true;
                    continue;
                }
                PrintIfChanged();
                // A timer posting more often than every 300 ms keeps the thread busy, so typed
                // lines wait until it stops.
                if (DateTime.UtcNow - lastWork < Settled) continue;
                if (typed.TryTake(out string line)) {
                    Handle(line);
                    lastWork = DateTime.UtcNow;
                    changed = true;
                } else if (untilSettled || typed.IsCompleted) {
                    return;
                }
            }
        }

        private void Ask(string question, Action<string> answer)
        {
            Console.WriteLine(question);
            dialogs.Enqueue(answer);
        }

        private static string Buttons(params string[] buttons) => string.Concat(buttons.Where(button => button != null).Select(button => $"[{button}] "));

        private void Handle(string line)
        {
            Console.WriteLine($"> {line}");
            if (dialogs.Count > 0) {
                dialogs.Dequeue()(line.Trim());
                return;
            }
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            var visible = Visible(CurrentPage).ToList();
            switch (words[0]) {
                case "tab":
                    var tabs = (application.MainPage as Shell)?.CurrentItem;
                    var tab = tabs?.Items.FirstOrDefault(section => string.Equals(section.Title, argument, StringComparison.OrdinalIgnoreCase));
                    if (tab == null) {
                        Console.WriteLine($"No tab {argument}");
                        return;
                    }
                    tabs.CurrentItem = tab;
                    ShowTab(tab);
                    break;
                case "tap":
                    var button = visible.OfType<Button>().FirstOrDefault(b => b.Text == argument && b.IsEnabled);
                    var tapped = visible.OfType<View>().FirstOrDefault(view => Tap(view)?.CommandParameter?.ToString() == argument);
                    // Raises only Clicked and the command; the Pressed and Released events a real
                    // touch raises are not sent.
                    if (button != null) ((IButtonController)button).SendClicked();
                    else if (tapped != null) Tap(tapped).SendTapped(tapped);
                    else Console.WriteLine($"Nothing to tap: {argument}");
                    break;
                case "set":
                    string[] nameAndValue = argument.Split(new[] { ' ' }, 2);
                    Set(CurrentPage.FindByName(nameAndValue[0]), nameAndValue.Length > 1 ? nameAndValue[1].Trim() : "");
                    break;
                case "touch":
                    var canvas = visible.OfType<SKCanvasView>().FirstOrDefault();
                    float[] point = argument.Split(' ').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    canvas?.OnTouch(new SKTouchEventArgs(SKTouchAction.Pressed, new SKPoint(point[0], point[1])));
                    // Released follows even if the Pressed handler left Handled false, whereas
                    // SkiaSharp on Android then sends no more of that touch; no Moved is sent.
                    canvas?.OnTouch(new SKTouchEventArgs(SKTouchAction.Released, new SKPoint(point[0], point[1])));
                    break;
                case "size":
                    double[] widthAndHeight = argument.Split(' ').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    size = new Size(widthAndHeight[0], widthAndHeight[1]);
                    break;
                case "shot":
                    using (SKImage image = visible.OfType<SKCanvasView>().FirstOrDefault()?.Snapshot()) {
                        if (image == null) {
                            Console.WriteLine("No canvas to save");
                            return;
                        }
                        using SKData png = image.Encode(SKEncodedImageFormat.Png, 100);
                        File.WriteAllBytes(argument, png.ToArray());
                        Console.WriteLine($"Saved {image.Width}x{image.Height} canvas to {argument}");
                    }
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    Console.WriteLine("Commands: tab <title>, tap <text>, set <name> <value>, touch <x> <y>, size <w> <h>, shot <file.png>, quit");
                    break;
            }
        }

        private static TapGestureRecognizer Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        private static void Set(object element, string value)
        {
            switch (element) {
                case Slider slider:
                    ((ISliderController)slider).SendDragStarted();
                    slider.Value = double.Parse(value, CultureInfo.InvariantCulture);
                    ((ISliderController)slider).SendDragCompleted();
                    break;
                case Switch toggle:
                    // Any value other than on turns the switch off.
                    toggle.IsToggled = value == "on";
                    break;
                case ColorWheel wheel:
                    wheel.SelectedColor = Color.FromHex(value);
                    break;
                case SelectableItemsView items:
                    items.SelectedItem = items.ItemsSource.Cast<object>().ElementAt(int.Parse(value));
                    break;
                default:
                    Console.WriteLine("Nothing to set by that name");
                    break;
            }
        }

        private static void ShowTab(ShellSection tab) => ((IShellContentController)tab.CurrentItem).GetOrCreateContent();

        private static void Enable(Element element)
        {
            if (element is VisualElement visual) visual.IsPlatformEnabled = true;
            foreach (Element descendant in element.Descendants())
                if (descendant is VisualElement child) child.IsPlatformEnabled = true;
        }

        private static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible) yield break;
            yield return element;
            foreach (Element child in element.LogicalChildren)
                foreach (Element descendant in Visible(child))
                    yield return descendant;
        }

        /// <summary>
        /// Lays out the current page and prints it when its text has changed since the last print.
        /// </summary>
        private void PrintIfChanged()
        {
            if (!changed || application == null) return;
            changed = false;
            Page page = CurrentPage;
            page?.Layout(new Rectangle(Point.Zero, size));
            var text = new StringBuilder();
            if (application.MainPage is Shell shell && shell.Navigation.ModalStack.Count == 0)
                text.AppendLine("=== " + string.Join(" | ", shell.CurrentItem.Items.Select(tab => tab == shell.CurrentItem.CurrentItem ? $"*{tab.Title}*" : tab.Title)) + " ===");
            else
                text.AppendLine($"=== {page?.GetType().Name} ===");
            Print(page, text, "");
            if (text.ToString() == printed) return;
            printed = text.ToString();
            Console.Write(printed);
        }

        private static void Print(Element root, StringBuilder text, string indent)
        {
            foreach (Element element in Visible(root)) {
                string line = element switch {
                    Label label => label.Text ?? label.FormattedText?.ToString(),
                    Button button => $"[{button.Text}]" + (button.BackgroundColor == Color.Default ? "" : $" {button.BackgroundColor.ToHex()}") + (button.IsEnabled ? "" : " (disabled)"),
                    Switch toggle => $"{toggle.StyleId}: {(toggle.IsToggled ? "on" : "off")}",
                    Slider slider => $"{slider.StyleId}: {slider.Value.ToString("0.##", CultureInfo.InvariantCulture)}",
                    Image image => PixelSize(image.Source) is Size pixels ? $"image {pixels.Width}x{pixels.Height}" : "[no image]",
                    ActivityIndicator busy => busy.IsRunning ? "(busy)" : null,
                    SKCanvasView canvas => $"canvas {canvas.Width:0.#}x{canvas.Height:0.#} at {Position(canvas)}",
                    ColorWheel wheel => $"{wheel.StyleId}: {wheel.SelectedColor.ToHex()}",
                    MediaElement media => $"video {media.Source}" + (media.ShowsPlaybackControls ? " with playback controls" : ""),
                    _ => null
                };
                if (element is View view && Tap(view) != null) line += $" (tap {Tap(view).CommandParameter})";
                if (!string.IsNullOrEmpty(line)) text.AppendLine(indent + line);
                if (element is SelectableItemsView items && items.ItemsSource != null) {
                    int index = 0;
                    foreach (object item in items.ItemsSource) {
                        text.AppendLine($"{indent}  {index++}:{(item == items.SelectedItem ? " (selected)" : "")}");
                        View itemView = itemViews.GetValue(item, key => (View)items.ItemTemplate.CreateContent());
                        itemView.BindingContext = item;
                        Print(itemView, text, indent + "    ");
                    }
                }
            }
        }

        private static string Position(VisualElement element)
        {
            double x = 0, y = 0;
            // Sums X and Y of the element and its parents, leaving out translations and scroll
            // offsets that would move it on a phone.
            for (Element e = element; e is VisualElement v; e = e.Parent) {
                x += v.X;
                y += v.Y;
            }
            return $"{x:0.#},{y:0.#}";
        }

        /// <summary>
        /// The pixel size of a file or stream image, or null when there is none to decode.
        /// </summary>
        internal static Size? PixelSize(ImageSource source)
        {
            if (source == null) return null;
            // Decoded once per source and cached; a UriImageSource is never downloaded, so it
            // prints as no image and measures 40 by 40, where a phone fetches it.
            return (Size?)pixelSizes.GetValue(source, key => {
                using Stream stream = key switch {
                    StreamImageSource streamSource => streamSource.Stream(CancellationToken.None).Result,
                    FileImageSource file when File.Exists(file.File) => File.OpenRead(file.File),
                    _ => null
                };
                using SKCodec codec = stream == null ? null : SKCodec.Create(stream);
                return codec == null ? null : (object)new Size(codec.Info.Width, codec.Info.Height);
            });
        }
    }
}
