using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenTextTests
{
    [Fact]
    public void TextHasTheColumnsAndRowsAndChangesAfterTheInterval()
    {
        Host.Reset();
        var screen = new GameObject("Screen", typeof(TextMeshProUGUI), typeof(S_UIUtils_RandomTextGenerator));
        var generator = screen.GetComponent<S_UIUtils_RandomTextGenerator>();
        var text = screen.GetComponent<TextMeshProUGUI>();
        generator.SetNumberOfRows(2);
        Host.Frame();

        string[] rows = text.text.Split('\n');
        Assert.Equal(2, rows.Length);
        foreach (string row in rows)
        {
            string[] columns = row.Split(' ');
            Assert.Equal(3, columns.Length);
            Assert.All(columns, c => Assert.Equal(8, c.Length));
            Assert.All(row.Replace(" ", ""), ch => Assert.True(char.IsDigit(ch) || "!@#$%^&*()-_=+[]{}|;:,.<>?/".Contains(ch)));
        }

        string first = text.text;
        Host.Run(0.1f);
        Assert.Equal(first, text.text);
        Host.Run(0.15f);
        Assert.NotEqual(first, text.text);
    }
}
