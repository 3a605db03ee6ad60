/*
 * Declares 55 game managers as empty classes on ManagerTemplate. Each one names itself as the type
 * argument, so its static instance property creates and returns one shared object of its own
 * class. None overrides OnInit or OnDispose, so calling Init or Dispose on any of them runs the
 * template's empty hooks and changes nothing. TimeManager is the only one that adds state, a
 * single string field. The template never clears its cached object, so each manager keeps the same
 * instance, and the same field values, for the rest of the process once it has been touched.
 */
using ZALMERIOEngine;

// The game's managers that InitGameManager queues; only their Init is called here.

public class UIManager : ManagerTemplate<UIManager> { }
public class AniResManager : ManagerTemplate<AniResManager> { }
public class RedPointManager : ManagerTemplate<RedPointManager> { }
public class MapSceneManager : ManagerTemplate<MapSceneManager> { }
public class PlayerManager : ManagerTemplate<PlayerManager> { }
public class PlayerInputManager : ManagerTemplate<PlayerInputManager> { }
public class PackageLoaderManager : ManagerTemplate<PackageLoaderManager> { }
public class ItemManager : ManagerTemplate<ItemManager> { }
public class SkillManager : ManagerTemplate<SkillManager> { }
public class TipsManager : ManagerTemplate<TipsManager> { }
public class TimeManager : ManagerTemplate<TimeManager>
{
    /// <summary>
    /// Starts as null and lives on the single TimeManager instance, which is never replaced, so a
    /// value set once is seen by every later reader.
    /// </summary>
    public string nExData;
}
public class PathGuideManager : ManagerTemplate<PathGuideManager> { }
public class MapAvatarManager : ManagerTemplate<MapAvatarManager> { }
public class MonsterManager : ManagerTemplate<MonsterManager> { }
public class MapFlagManager : ManagerTemplate<MapFlagManager> { }
public class MapBuffItemManager : ManagerTemplate<MapBuffItemManager> { }
public class MapItemManager : ManagerTemplate<MapItemManager> { }
public class MapChestManager : ManagerTemplate<MapChestManager> { }
public class FightManager : ManagerTemplate<FightManager> { }
public class PetManager : ManagerTemplate<PetManager> { }
public class GuildManager : ManagerTemplate<GuildManager> { }
public class RewardManager : ManagerTemplate<RewardManager> { }
public class NewbieGuideManager : ManagerTemplate<NewbieGuideManager> { }
public class PartyManager : ManagerTemplate<PartyManager> { }
public class PKModeManager : ManagerTemplate<PKModeManager> { }
public class CraftManager : ManagerTemplate<CraftManager> { }
public class TradeManager : ManagerTemplate<TradeManager> { }
public class MailManager : ManagerTemplate<MailManager> { }
public class NpcManager : ManagerTemplate<NpcManager> { }
public class BillboardManager : ManagerTemplate<BillboardManager> { }
public class CampWarManager : ManagerTemplate<CampWarManager> { }
public class SocialManager : ManagerTemplate<SocialManager> { }
public class ShopManager : ManagerTemplate<ShopManager> { }
public class DungeonManager : ManagerTemplate<DungeonManager> { }
public class WakanManager : ManagerTemplate<WakanManager> { }
public class InstantMessageManager : ManagerTemplate<InstantMessageManager> { }
public class WingManager : ManagerTemplate<WingManager> { }
public class MountManager : ManagerTemplate<MountManager> { }
public class AuctionManager : ManagerTemplate<AuctionManager> { }
public class SellManager : ManagerTemplate<SellManager> { }
public class MallManager : ManagerTemplate<MallManager> { }
public class LuckyManager : ManagerTemplate<LuckyManager> { }
public class MedalManager : ManagerTemplate<MedalManager> { }
public class RechargeManager : ManagerTemplate<RechargeManager> { }
public class VipManager : ManagerTemplate<VipManager> { }
public class GiftManager : ManagerTemplate<GiftManager> { }
public class SpecialManager : ManagerTemplate<SpecialManager> { }
public class ArenaManager : ManagerTemplate<ArenaManager> { }
public class ActivityManager : ManagerTemplate<ActivityManager> { }
public class MythManager : ManagerTemplate<MythManager> { }
public class DailyLoginGiftManager : ManagerTemplate<DailyLoginGiftManager> { }
public class LoginAwardManager : ManagerTemplate<LoginAwardManager> { }
public class NewActivityManager : ManagerTemplate<NewActivityManager> { }
public class DesignManager : ManagerTemplate<DesignManager> { }
public class CrossServiceBattleManager : ManagerTemplate<CrossServiceBattleManager> { }
