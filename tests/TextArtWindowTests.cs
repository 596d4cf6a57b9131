using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SyleVio.WelcomeArt;
using Xunit;

// Windows Forms windows on parallel threads crash Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TextArtWindowTests
{
    static TextArtWindowTests() => ApplicationConfiguration.Initialize();

    // Opens the window as Program.Main does and shows it, since buttons do nothing before that.
    private static TextArtWindow Open()
    {
        var window = new TextArtWindow();
        window.Show();
        return window;
    }

    private static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(child => All(child).Prepend(child));

    private static void Press(Control form, string text) =>
        All(form).OfType<Button>().Single(button => button.Text == text).PerformClick();

    // The NumericUpDown holds a TextBox of a subclass; the phrase is the plain one.
    private static TextBox Phrase(Form window) =>
        All(window).OfType<TextBox>().Single(box => box.GetType() == typeof(TextBox) && !box.Multiline);

    private static string[] Art(Form window) =>
        All(window).OfType<TextBox>().Single(box => box.Multiline).Lines;

    // Presses "Open image", then answers the open dialog with the path and a message box with OK,
    // from a timer, as under Mono both are forms; returns the message shown, if any.
    private static string OpenImage(Form window, string path)
    {
        string message = null;
        using var timer = new Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form != window && form.Visible);
            // The file name is the one ComboBox that takes typing.
            var name = dialog == null ? null
                : All(dialog).OfType<ComboBox>().FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown);
            if (name != null)
            {
                name.Text = path;
                Press(dialog, "Open");
            }
            else if (dialog != null)
            {
                // Mono's message box draws its text itself and keeps it in this field.
                message = (string)dialog.GetType()
                    .GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                Press(dialog, "OK");
            }
        };
        timer.Start();
        Press(window, "Open image");
        return message;
    }

    [Fact]
    public void StartShowsArtForWelcome()
    {
        using var window = Open();
        Assert.Equal("WELCOME", Phrase(window).Text);
        var art = Art(window);
        // 7 rows, less a trailing empty one, which Mono's preview drops.
        Assert.InRange(art.Length, 6, 7);
        Assert.All(art, row => Assert.Matches("^[# ]*$", row));
        Assert.Contains(art, row => row.Length > 15);
    }

    [Fact]
    public void MakeLargeTextDrawsNewPhraseAndBlankKeepsArt()
    {
        using var window = Open();
        var welcome = Art(window);
        Phrase(window).Text = "-";
        Press(window, "Make large text");
        var dash = Art(window);
        Assert.NotEqual(welcome, dash);
        Assert.Contains(dash, row => row.Contains('#'));
        Phrase(window).Text = "   ";
        Press(window, "Make large text");
        Assert.Equal(dash, Art(window));
    }

    [Fact]
    public void CopyPutsColouredRowsOnClipboard()
    {
        using var window = Open();
        Phrase(window).Text = "-";
        Press(window, "Make large text");
        All(window).OfType<NumericUpDown>().Single().Value = 5;
        Press(window, "Copy as WinMX text");
        // Mono's preview drops a trailing empty row, so the rows are checked against it without them.
        var rows = Clipboard.GetText().Split(["#NEWLINE#"], StringSplitOptions.None);
        Assert.Equal(7, rows.Length);
        Assert.Contains("#c5# .", rows);
        Assert.Equal(Art(window).Where(row => row != "").Select(row => "#c5#" + row),
            rows.Where(row => row != "#c5# ."));
    }

    [Fact]
    public void OpenImageDrawsPicture()
    {
        var path = Path.Combine(Path.GetTempPath(), "welcome-art-disk.png");
        using (var picture = new Bitmap(400, 300))
        using (var graphics = Graphics.FromImage(picture))
        {
            graphics.Clear(Color.White);
            graphics.FillEllipse(Brushes.Black, 50, 0, 300, 300);
            picture.Save(path, ImageFormat.Png);
        }
        using var window = Open();
        Assert.Null(OpenImage(window, path));
        var art = Art(window);
        Assert.Equal(10, art.Length);
        Assert.InRange(art.Max(row => row.Length), 15, 23);
        Assert.All(art, row => Assert.Matches("^ *#+$", row));
    }

    [Fact]
    public void OpenImageOfUnreadableFileGivesMessageAndKeepsArt()
    {
        var path = Path.Combine(Path.GetTempPath(), "bad.png");
        File.WriteAllText(path, "plain text");
        using var window = Open();
        var welcome = Art(window);
        Assert.Equal("Could not open that image.", OpenImage(window, path));
        Assert.Equal(welcome, Art(window));
    }
}
