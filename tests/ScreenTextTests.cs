/*
 * Checks the generator screen's random text: each row has three 8-character columns of digits and
 * symbols, and the text changes only after the set interval. The assembly attribute turns off
 * xUnit's parallel runs, so tests sharing the static host run one at a time.
 */
using TMPro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenTextTests
{
    [Fact]
    public void TextHasTheColumnsAndRowsAndChangesAfterTheInterval()
    {
        Play.Game();
        var generator = UnityEngine.GameObject.Find("GeneratorScreenText").GetComponent<S_UIUtils_RandomTextGenerator>();
        var text = generator.GetComponent<TextMeshProUGUI>();
        generator.SetNumberOfRows(2);

        string[] rows = text.text.Split('\n');
        Assert.Equal(2, rows.Length);
        foreach (string row in rows)
        {
            string[] columns = row.Split(' ');
            Assert.Equal(3, columns.Length);
            Assert.All(columns, c => Assert.Equal(8, c.Length));
            Assert.All(row.Replace(" ", ""), ch => Assert.True(char.IsDigit(ch) || "!@#$%^&*()-_=+[]{}|;:,.<>?/".Contains(ch)));
        }

        // With a 1 s interval the text stays the same from 0.25 s to 0.75 s and has changed by
        // 1.35 s.
        generator.SetUpdateInterval(1f);
        UnityEngine.Host.Run(0.25f);
        string first = text.text;
        UnityEngine.Host.Run(0.5f);
        Assert.Equal(first, text.text);
        UnityEngine.Host.Run(0.6f);
        Assert.NotEqual(first, text.text);
    }
}
