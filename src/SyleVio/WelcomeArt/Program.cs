/*
 * Turns a typed phrase or a chosen picture into rows of '#' and spaces, shows them in a read-only
 * box, and copies them to the clipboard with a colour code. Typed text is drawn onto a bitmap and
 * cropped, and both paths then go through Render, which shrinks the image and thresholds each
 * pixel's brightness. Render stores the rows in lines, which CopyArt reads, so copying uses the
 * latest render.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SyleVio.WelcomeArt;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new TextArtWindow());
    }
}

internal sealed class TextArtWindow : Form
{
    private readonly TextBox phrase;
    private readonly NumericUpDown colour;
    private readonly TextBox preview;
    private string[] lines = [];

    internal TextArtWindow()
    {
        phrase = new TextBox { Text = "WELCOME", Width = 210, MaxLength = 32 };
        colour = new NumericUpDown { Minimum = 1, Maximum = 9, Value = 2, Width = 55 };
        preview = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            Dock = DockStyle.Fill,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Font = new Font("Consolas", 12)
        };
        Text = "WinMX Welcome Art Preview";
        Size = new Size(580, 345);
        StartPosition = FormStartPosition.CenterScreen;
        var controls = new FlowLayoutPanel
        {
            Dock = DockStyle.Top,
            AutoSize = true,
            Padding = new Padding(8)
        };
        controls.Controls.AddRange([
            phrase,
            MakeButton("Make large text", RenderText),
            MakeButton("Open image", OpenImage),
            new Label { Text = "Colour code", AutoSize = true },
            colour,
            MakeButton("Copy as WinMX text", CopyArt)
        ]);
        Controls.Add(preview);
        // The fill preview is added before the top panel so the panel claims its strip first and
        // the preview takes what is left.
        Controls.Add(controls);
        RenderText();
    }

    internal static Button MakeButton(string text, Action action)
    {
        var button = new Button { Text = text, AutoSize = true };
        button.Click += (_, _) => action();
        return button;
    }

    private void RenderText()
    {
        // Blank input leaves the previous preview and lines unchanged.
        if (string.IsNullOrWhiteSpace(phrase.Text))
        {
            return;
        }

        const int height = 36;
        using var art = new Bitmap(600, height);
        using var graphics = Graphics.FromImage(art);
        using var font = new Font("Consolas", 26, FontStyle.Bold, GraphicsUnit.Pixel);
        graphics.Clear(Color.White);
        graphics.DrawString(phrase.Text.Trim().ToUpperInvariant(), font, Brushes.Black, 0, 0);
        var width = Math.Min(art.Width,
            (int)Math.Ceiling(graphics.MeasureString(phrase.Text.Trim().ToUpperInvariant(), font).Width));
        // Skips the top 4 and bottom 5 pixel rows, keeping 27 of the 36.
        using var cropped = art.Clone(new Rectangle(0, 4, width, height - 9), art.PixelFormat);
        // For example, text measured at 120 pixels gives 24 columns; columns stay within 5 to 40,
        // rows always 7.
        Render(cropped, Math.Clamp(width / 5, 5, 40), 7);
    }

    private void OpenImage()
    {
        using var dialog = new OpenFileDialog
        {
            Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif"
        };
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        try
        {
            using var image = Image.FromFile(dialog.FileName);
            // A 200×100 picture gives proportion 3.4, so 34 columns and round(34 / 3.4) = 10 rows;
            // a square one gives 17 × 10.
            var proportion = image.Width / (double)image.Height * 1.7;
            var width = Math.Clamp((int)Math.Round(10 * proportion), 3, 40);
            var height = Math.Clamp((int)Math.Round(width / proportion), 3, 10);
            Render(image, width, height);
        }
        catch (Exception exception) when (
            exception is ArgumentException or IOException or ExternalException or OutOfMemoryException)
        {
            // Only these four exception kinds are reported here; any other escapes.
            MessageBox.Show(this, "Could not open that image.", Text);
        }
    }

    private void Render(Image image, int width, int height)
    {
        using var miniature = new Bitmap(width, height);
        using (var graphics = Graphics.FromImage(miniature))
        {
            graphics.Clear(Color.White);
            // Clearing to white first makes transparent areas count as background.
            graphics.DrawImage(image, 0, 0, width, height);
        }
        // Pixels darker than 0.68 brightness become '#'; trailing spaces are trimmed, so an
        // all-white row becomes empty.
        lines = Enumerable.Range(0, height)
            .Select(y => new string(Enumerable.Range(0, width)
                .Select(x => miniature.GetPixel(x, y).GetBrightness() < .68f ? '#' : ' ')
                .ToArray()).TrimEnd())
            .ToArray();
        preview.Lines = lines;
    }

    private void CopyArt()
    {
        // With colour 2 and rows "# #" and "", this yields "#c2## ##NEWLINE##c2# ."; empty rows
        // become " ." so no row is left blank.
        Clipboard.SetText(string.Join("#NEWLINE#",
            lines.Select(line => line.Length == 0 ? " ." : line).Select(line => $"#c{colour.Value:0}#{line}")));
    }
}
