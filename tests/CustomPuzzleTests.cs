/*
 * Drives the game through Game.Run command scripts and checks the custom puzzle flow. This covers
 * the create popup's validation and size clamping, building cells from a gallery picture in
 * black-and-white and colour mode, and the iOS and Windows gallery handlers. It also covers
 * palette editing, saving and the custom list. The tests point the gallery at a file through the
 * GALLERY_IMAGE environment variable, and Png writes that file as a freshly encoded PNG. Saved
 * puzzles are read back from the CustomNonogramSaveModel PlayerPrefs string through Customs, and
 * the grid's filled cells are read through Filled, which parses the output of "show Grid".
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.SavesGeneral.JsonConverters;
using Peltalix.Nonogram.Plugins.iOS;
using Peltalix.Nonogram.Plugins.Windows;
using Peltalix.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Custom puzzles (create popup, gallery picture, creating mode, custom list), through the start.
public class CustomPuzzleTests
{
    /// <summary>
    /// In black-and-white mode the black area becomes filled cells and the white area stays empty,
    /// as the square picture below shows.
    /// </summary>
    private static readonly Color32 Black = new Color32(0, 0, 0, 255);
    private static readonly Color32 White = new Color32(255, 255, 255, 255);

    [Fact]
    public void CreateChecksNameClampsSizesAndOpensTheCreatingGrid()
    {
        var game = new Game();
        // Generating with no name keeps the popup open over MainScreen and turns on the name
        // field's Outline; black-and-white mode shows BlackWhiteSlider and none of the colour
        // sliders.
        string popup = game.Run("click CreateButton", "click GenerateButton", "wait 1", "show CreateCustomNonogramPopupPanel");
        Assert.True(Game.Get<Outline>("NameInput").enabled);
        Assert.NotNull(Game.Find("MainScreen"));
        Assert.Contains("BlackWhiteSlider", popup);
        Assert.DoesNotContain("MaxColorsSlider", popup);

        // Out-of-range sizes are clamped in the input field itself: 95 shows as 80 and -4 as 0.
        Assert.Contains("\"80\"", game.Run("type WidthInput 95", "show WidthInput"));
        Assert.Contains("\"0\"", game.Run("type HeightInput -4", "show HeightInput"));
        // ColorToggle swaps BlackWhiteSlider for the three colour-mode sliders.
        popup = game.Run("click ColorToggle", "show CreateCustomNonogramPopupPanel");
        Assert.DoesNotContain("BlackWhiteSlider", popup);
        Assert.Contains("MaxColorsSlider", popup);
        Assert.Contains("SimilaritySlider", popup);
        Assert.Contains("MinPixelsSlider", popup);

        // Width stays at its clamped 80, so the grid is 80 by 2: all 160 cells start filled, and
        // Cell_80_0 and Cell_0_2 lie just outside it.
        game.Run("type HeightInput 2", "type NameInput Wide");
        game.Run("click GenerateButton", "wait 1");
        Assert.False(Game.Find("CreateCustomNonogramPopup").activeSelf);
        Assert.True(Game.Find("CreatingGroup").activeInHierarchy);
        Assert.Equal(160, Filled(game).Length);
        Assert.Null(Game.Find("Cell_80_0"));
        Assert.Null(Game.Find("Cell_0_2"));
    }

    [Fact]
    public void GalleryPictureShowsIsRemovableAndBecomesCells()
    {
        var game = new Game();
        string square = Png(40, 40, (x, y) => x >= 10 && x < 30 && y >= 10 && y < 20 ? Black : White);
        // The ".missing" suffix names a file that does not exist, so loading fails and the preview
        // stays hidden.
        Environment.SetEnvironmentVariable("GALLERY_IMAGE", square + ".missing");
        Assert.Contains("[Error] Error of load image", game.Run("click CreateButton", "click LoadImageButton"));
        Assert.False(Game.Find("ImagePreview").activeSelf);
        // A file that is no PNG or JPEG is an error too, not a picture.
        string text = Path.GetTempFileName();
        File.WriteAllText(text, "not a picture");
        Environment.SetEnvironmentVariable("GALLERY_IMAGE", text);
        Assert.Contains("[Error] Error of load image", game.Run("click LoadImageButton"));
        Assert.False(Game.Find("ImagePreview").activeSelf);

        Environment.SetEnvironmentVariable("GALLERY_IMAGE", square);
        Assert.Contains("PreviewImage picture 40x40", game.Run("click LoadImageButton", "show ImagePreview"));
        game.Run("click RemoveImageButton");
        Assert.False(Game.Find("ImagePreview").activeSelf);

        // With a 4x4 grid each cell covers 10x10 pixels, so the black block at x 10..29, y 10..19
        // maps to cells x 1..2 of row 1, painted in the default tan.
        game.Run("click LoadImageButton", "type NameInput Square", "type WidthInput 4", "type HeightInput 4", "click GenerateButton", "wait 1");
        Assert.Equal(new[] { "Cell_1_1 #C5B490FF", "Cell_2_1 #C5B490FF" }, Filled(game));

        // Again from the creating mode, a red | blue picture in colour mode.
        Environment.SetEnvironmentVariable("GALLERY_IMAGE", Png(20, 20, (x, y) => x < 10 ? new Color32(255, 0, 0, 255) : new Color32(0, 0, 255, 255)));
        // CreatingButton reopens the popup from the creating mode; width 4 carries over and height
        // 2 gives 8 cells.
        game.Run("click CreatingButton", "click LoadImageButton", "click ColorToggle", "type HeightInput 2", "click GenerateButton", "wait 1");
        Environment.SetEnvironmentVariable("GALLERY_IMAGE", null);
        // Here i / 2 is x and i % 2 is y, so cells x 0..1 take the red half and x 2..3 the blue
        // half.
        Assert.Equal(Enumerable.Range(0, 8).Select(i => $"Cell_{i / 2}_{i % 2} {(i < 4 ? "#FF0000FF" : "#0000FFFF")}"), Filled(game));
        string palette = game.Run("show Swatches");
        Assert.Contains("Swatch_1 button image #FF0000FF", palette);
        Assert.Contains("Swatch_2 button image #0000FFFF", palette);
        // Two picture colours, the eraser and the plus swatch make four children.
        Assert.Equal(4, Game.Find("Swatches").transform.childCount);
    }

    [Fact]
    public void IosAndWindowsHandlersReportNoSupportIosDecodesBase64()
    {
        new Game();
        var errors = new List<string>();
        var ios = new GalleryiOSHandler();
        var windows = new GalleryWindowsHandler();
        Texture2D loaded = null;
        ios.OnError += errors.Add;
        windows.OnError += errors.Add;
        ios.OnImageLoaded += texture => loaded = texture;

        ios.OpenGallery();
        windows.OpenGallery();
        // A 3x2 white PNG passed as base64 comes back through OnImageLoaded with its size kept.
        ios.ProcessBase64Image(Convert.ToBase64String(File.ReadAllBytes(Png(3, 2, (x, y) => White))));
        // Both OpenGallery calls report through OnError, in call order.
        Assert.Equal(new[] { "iOS gallery access not supported on this platform", "Windows gallery access not supported on this platform" }, errors);
        Assert.Equal((3, 2), (loaded.width, loaded.height));
    }

    // Also the save rule: the two-colour puzzle is read back from PlayerPrefs after a restart.
    [Fact]
    public void PaintEditColoursAndSaveWithHintsFromTheGrid()
    {
        var game = new Game();
        // A 3x2 puzzle with no picture starts with every cell in the default colour; Swatch_1 is
        // that colour, Swatch_2 the eraser and Swatch_3 the plus, so this erases Cell_0_0.
        game.Run("click CreateButton", "type NameInput Mine", "type WidthInput 3", "type HeightInput 2", "click GenerateButton", "wait 1");
        game.Run("click Swatch_2", "tap Cell_0_0");

        // The plus swatch (after the colours and the eraser) adds colours up to 10, then it is gone.
        for (int i = 1; i <= 9; i++)
        {
            // Each new colour takes the plus's place and pushes the eraser and plus one slot on,
            // so Swatch_{i + 2} is always the plus; Swatch_2 gets red 20 (0x14), Swatch_3 red 40,
            // Swatch_4 red 60 (0x3C).
            game.Run($"click Swatch_{i + 2}", $"type RedInput {i * 20}", "type GreenInput 0", "type BlueInput 0", "click ConfirmColorButton");
        }

        // Ten colours and the eraser, with the plus gone.
        Assert.Equal(11, Game.Find("Swatches").transform.childCount);
        // Holding a swatch for a second opens its menu; green 255 on the red-20 colour gives
        // #14FF00.
        game.Run("hold Swatch_2 1", "click EditColor", "type GreenInput 255", "click ConfirmColorButton");
        Assert.Contains("#14FF00FF", game.Run("show Swatch_2"));
        // Deleting the red-40 colour moves red 60 into Swatch_3 and brings the plus back, so the
        // count stays 11.
        game.Run("hold Swatch_3 1", "click DeleteColor");
        Assert.Equal(11, Game.Find("Swatches").transform.childCount);
        Assert.Contains("#3C0000FF", game.Run("show Swatch_3"));

        // Swatch_2 is now the edited colour, index 2, painted into Cell_2_1.
        game.Run("click Swatch_2", "tap Cell_2_1", "click SaveButton", "wait 1");
        Assert.NotNull(Game.Find("MainScreen"));

        game.Restart();
        NonogramData saved = Customs().Single();
        Assert.Equal("Mine", saved.Name);
        // Grid is indexed [x, y] with 0 for empty and 1-based colour indices: x 0 lost its y 0
        // cell to the eraser and Cell_2_1 holds colour 2.
        Assert.Equal(new[,] { { 0, 1 }, { 1, 1 }, { 1, 2 } }, saved.Grid);
        Assert.Equal(new Color[] { Constants.DefaultFullCellColor, new Color32(20, 255, 0, 255) }, saved.Palette.Take(2));
        // Ten colours minus the deleted one.
        Assert.Equal(9, saved.Palette.Count);
        // Hints come from the saved grid, e.g. row 1 is x 0..1 in colour 1, then x 2 in colour 2,
        // giving "2:1 1:2".
        Assert.Equal(new[] { "1:1", "2:1", "1:1 1:2" }, saved.Columns.Select(Hint));
        Assert.Equal(new[] { "2:1", "2:1 1:2" }, saved.Rows.Select(Hint));
        // Every run's Color is the palette entry at its 1-based ColorIndex.
        Assert.All(saved.Columns.Concat(saved.Rows).SelectMany(line => line.LineDataList), run => Assert.Equal(saved.Palette[run.ColorIndex - 1], run.Color));
    }

    [Fact]
    public void DeletingTheFirstColourMovesLaterCellsDownWithTheirColour()
    {
        var game = new Game();
        // Blue is added as Swatch_2 and painted into Cell_1_0, then colour 1, the default, is
        // deleted.
        game.Run("click CreateButton", "type NameInput Two", "type WidthInput 2", "type HeightInput 1", "click GenerateButton", "wait 1",
            "click Swatch_3", "type RedInput 0", "type GreenInput 0", "type BlueInput 255", "click ConfirmColorButton",
            "click Swatch_2", "tap Cell_1_0", "hold Swatch_1 1", "click DeleteColor");
        // Cell_0_0, which held the deleted colour, empties, while Cell_1_0 keeps blue.
        Assert.Equal(new[] { "Cell_1_0 #0000FFFF" }, Filled(game));
        game.Run("click SaveButton", "wait 1");
        // Blue's index drops from 2 to 1 in the saved grid.
        Assert.Equal(new[,] { { 0 }, { 1 } }, Customs().Single().Grid);
        Assert.Equal(new[] { "Two" }, Names(game.Run("click CreateButton", "show CustomsItems")));
    }

    [Fact]
    public void CustomListEditsDuplicatesAndDeletesAfterConfirmation()
    {
        var game = new Game();
        game.Run("click CreateButton", "type NameInput Mine", "type WidthInput 3", "type HeightInput 2", "click GenerateButton", "wait 1",
            "click SaveButton", "wait 1");
        string id = Customs().Single().Id;
        Assert.Equal(new[] { "Mine" }, Names(game.Run("click CreateButton", "show CustomsItems")));

        // Edit opens the creating mode on it; its creating button regenerates the same puzzle.
        game.Run("click Level_1", "click EditButton", "wait 1", "click CreatingButton", "type NameInput Wide", "type WidthInput 4",
            "click GenerateButton", "wait 1");
        // The edited puzzle's height 2 stays, so width 4 gives 8 filled cells.
        Assert.Equal(8, Filled(game).Length);
        game.Run("click SaveButton", "wait 1");
        // Saving an edited puzzle keeps its Id and replaces its name and width.
        Assert.Equal((id, "Wide", 4), Customs().Select(n => (n.Id, n.Name, n.Width)).Single());

        // The list reopened still follows the changes.
        game.Run("click CreateButton", "click CustomsBack", "click CreateButton", "click Level_1", "click DuplicateButton");
        // Duplicate appends " (Copy)" to the name and gives the copy a new Id.
        Assert.Equal(new[] { "Wide", "Wide (Copy)" }, Names(game.Run("show CustomsItems")));
        Assert.NotEqual(id, Customs()[1].Id);

        game.Run("click Level_2", "click DeleteButton");
        Assert.True(Game.Find("ConfirmationDeletePopup").activeSelf);
        // ExitDeleteButton cancels, so both puzzles remain.
        Assert.Equal(2, Names(game.Run("click ExitDeleteButton", "show CustomsItems")).Length);
        Assert.Equal(new[] { "Wide" }, Names(game.Run("click Level_2", "click DeleteButton", "click AcceptDeleteButton", "show CustomsItems")));
        // Accepting the delete removes the copy from the stored JSON too.
        Assert.DoesNotContain("(Copy)", PlayerPrefs.GetString("CustomNonogramSaveModel"));
    }

    /// <summary>
    /// ColorJsonConverter is passed so the stored Color fields deserialize.
    /// </summary>
    private static IReadOnlyList<NonogramData> Customs()
    {
        return JsonConvert.DeserializeObject<List<NonogramData>>(PlayerPrefs.GetString("CustomNonogramSaveModel"), new ColorJsonConverter());
    }

    private static string[] Names(string shown)
    {
        // Takes the quoted text after each "LevelName"; since . stops at a newline, each match
        // stays within one shown line.
        return Regex.Matches(shown, "LevelName \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
    }

    // "length:colour index" of each run of a hint line.
    private static string Hint(SerializableLineDataArray line)
    {
        return string.Join(" ", line.LineDataList.Select(run => run.Length + ":" + run.ColorIndex));
    }

    // The grid's filled cells with their fill colour, e.g. "Cell_1_1 #C5B490FF".
    private static string[] Filled(Game game)
    {
        // Each "Fill" line follows its cell's line, so the name is the first word of the previous
        // line and the colour the third word of the Fill line, e.g. "Fill image #C5B490FF" under
        // Cell_1_1 gives "Cell_1_1 #C5B490FF".
        string[] lines = game.Run("show Grid").Split('\n').Select(l => l.Trim()).ToArray();
        return lines.Select((line, i) => line.StartsWith("Fill ") ? lines[i - 1].Split(' ')[0] + " " + line.Split(' ')[2] : null)
            .Where(cell => cell != null).ToArray();
    }

    // A PNG file of RGB pixels (y = 0 at the top) in the temp folder.
    private static string Png(int width, int height, Func<int, int, Color32> pixel)
    {
        // Each row is a 0 filter byte followed by three bytes per pixel, all deflated with zlib;
        // leaveOpen keeps raw usable once the using block disposes the compressor and flushes its
        // last bytes.
        var raw = new MemoryStream();
        using (var zlib = new ZLibStream(raw, CompressionLevel.Fastest, true))
        {
            for (int y = 0; y < height; y++)
            {
                zlib.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixel(x, y);
                    zlib.Write(new[] { c.r, c.g, c.b });
                }
            }
        }

        var file = new MemoryStream();
        // The file signature comes before the chunks.
        file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        // Width and height go in as big-endian ints, followed by the format bytes, which must
        // agree with the three bytes per pixel written above.
        Chunk(file, "IHDR", Int(width).Concat(Int(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
        Chunk(file, "IDAT", raw.ToArray());
        Chunk(file, "IEND", new byte[0]);
        // A new Guid in each name keeps pictures from different calls apart.
        string path = Path.Combine(Path.GetTempPath(), "peltalix-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(path, file.ToArray());
        return path;
    }

    /// <summary>
    /// Writes one chunk: data length, type, data, then a CRC-32 over type and data.
    /// </summary>
    private static void Chunk(Stream file, string type, byte[] data)
    {
        byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        // Bitwise CRC-32: 0 - (crc & 1) is all ones when the low bit is set and zero otherwise, so
        // the polynomial is XORed in only then; the result is inverted at the end.
        uint crc = 0xFFFFFFFF;
        foreach (byte b in body)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
            }
        }

        // The length counts the data only, not the four type bytes.
        file.Write(Int(data.Length));
        file.Write(body);
        file.Write(Int((int)~crc));
    }

    private static byte[] Int(int value)
    {
        // On a little-endian host, reversing before GetBytes yields big-endian order, e.g. 40
        // becomes 00 00 00 28.
        return BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(value));
    }
}
