/// <summary>
/// Identifies a level by id and index; its grid width is the index plus two, so index 1 gives a
/// width of 3.
/// </summary>
public class LevelInfo
{
    public int LevelId { get; private set; }
    public int LevelIndex { get; private set; }
    public int GridWidthNum
    {
        get { return LevelIndex + 2; }
    }

    public LevelInfo(int levelId, int levelIndex)
    {
        this.LevelId = levelId;
        this.LevelIndex = levelIndex;
    }
}
