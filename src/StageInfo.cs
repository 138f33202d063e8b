/// <summary>
/// One stage of StageManager's lists: the Resources path of its prefab, its difficulty pool for
/// endless mode, the wind it allows and the wind it is played with.
/// </summary>
[System.Serializable]
public class StageInfo
{
    public string prefabName = string.Empty;
    public StageLevel stageLevel;
    public WindLimit limitWind;
    public float wind;
}
