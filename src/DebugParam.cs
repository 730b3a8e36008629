/**
 * デバッグ用のパラメーターを保持
 */
public class DebugParam
{
  public static bool PuzzleEditMode;
  /// <summary>
  /// Starts at 100; it is the only field here with a non-default start value.
  /// </summary>
  public static int  PuzzleHPDecrementRate = 100;
  public static bool PuzzleEndless;
  public static bool PuzzleForceBonusTime;
  public static bool PuzzleForceShuffle;
  public static int  PuzzleProgressOfs;
}
