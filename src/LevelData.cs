// 定义关卡数据结构


public enum LevelMode
{
    Normal,
    Time,
    Num, // 等于指定数字
}

/// <summary>
/// 网格亮灯状态
/// </summary>
public enum GridState
{
    /// <summary>
    /// A tile has only these two states, so every toggle flips between them.
    /// </summary>
    On,
    Off,
}

/// <summary>
/// 亮灯与非亮灯状态切换时，根据设置临近的点触发的的影响类型
/// </summary>
public enum NeighborInfluenceType
{
    /// <summary>
    /// 按键只会切换周围接壤的格子
    /// </summary>
    Separated,

    /// <summary>
    /// 按键会切换周围接壤的格子，并且临近格 子会按顺序依次切换一遍
    /// </summary>
    Consecutive,

    /// <summary>
    /// 按键会切换周围接壤的格子，并且临近格子会按随机方式再切换几遍
    /// </summary>
    Random,

    No,
}

public enum LightUnlockState
{
    Unlocked, // 已解锁
    CanBeUnlocked, // 可解锁
    CannotUnlocked, // 不可解锁
}

public enum NeighborType
{
    /// <summary>
    /// Only the four edge neighbours exist; diagonal tiles are never affected.
    /// </summary>
    Up,
    Bottom,
    Left,
    Right,
}
