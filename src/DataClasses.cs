/*
 * Declares component and asset types with no members, so that scene building and other code can
 * add them, look them up or keep arrays of them. Scenes adds MoneyBar, PlayerTitleBar, NetRcpMsg
 * and Loading to objects it creates.
 */
using UnityEngine;

public class MoneyBar : MonoBehaviour
{
}

public class PlayerTitleBar : MonoBehaviour
{
}

public class NetRcpMsg : MonoBehaviour
{
}

public class Loading : MonoBehaviour
{
}

public class GameState : MonoBehaviour
{
}

public class Clips : MonoBehaviour
{
}

public class StickerSet : MonoBehaviour
{
}

public class RaceConfig : MonoBehaviour
{
}

public class CupConfig : ScriptableObject
{
}

public class FF_ObstaclePreset : MonoBehaviour
{
}

public class FF_CollectiblePreset : MonoBehaviour
{
}

public class FF_EnemyPreset : MonoBehaviour
{
}

public class FF_BossPreset : MonoBehaviour
{
}

public class FF_ShootPreset : MonoBehaviour
{
}

public class FF_DifficultyPreset : MonoBehaviour
{
}

public class FF_TrackPreset : MonoBehaviour
{
}
