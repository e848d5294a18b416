namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

public class AutoLayoutTokenInfo
{
    public AutoLayoutTokenInfo(AutoLayoutTokenPosition position, int lineCount, int length)
    {
        Position = position;
        LineCount = lineCount;
        Length = length;
    }
    
    /// <summary>
    /// Position is a struct, so callers change it by assigning a whole new position.
    /// </summary>
    public AutoLayoutTokenPosition Position { get; set; }

    //We represent the number of lines as an int instead of float where
    //an integer means the number of lines from the top to the bottom.
    //A float represents how it two lines occupy a single line = 0.5
    public int LineCount { get; set; }
    public int Length { get; set; }
}
