//游戏中用到的枚举

public enum GameScene {
    kIn_None,
    kInMenu,
    kInMainMenu,
    kInSelect,
    kInGame,
    kInGameOver,
    kInRank
}

public enum GameLauguage {
    kChina,
    kTaiwan,
    kEnglish
}

public enum DlgType {
    kDlgGamelience,
    kDlgCommentGame,
    kDlgOpenNet,
    kDlgTipInputName,
    kDlgNewerTip,
    kDlgSetName,
    kDlgNewGameAd,
    kDlgShowMsg,
    kDlgUpdateGame
}

public enum SoundType {
    kButtonSound,
    kGameWinSound,
    kGameLoseSound,
    kFireBulletSound
}

// Counts from 1: GameUI.UseBullet takes (int)type, 1 to 3 for ammo A to C.
public enum BulletType {
    kBullet_Normal = 1,
    kBullet_Bounce = 2,
    kBullet_Fast = 3
}

public enum MoveDirection {
    /// <summary>
    /// BaseTank turns these into rotation angles (up 90, down 270, left 180, right 0) and into unit
    /// vectors along y and x.
    /// </summary>
    kMoveUp,
    kMoveDown,
    kMoveLeft,
    kMoveRight
}

public enum EnemyTankState {
    kMove,
    kRotateTower,
    kRotateBackTower,
    kFire,
    kTankStop,
    kTankHurt
}

// 0 to 2 are ammo A to C (GameUI.AddBullet's index), 3 is life.
public enum EatPropType {
    /// <summary>
    /// Also the index into GameRes.mEatPropSpriteList in EatProp.CreateEatProp, so that list's
    /// sprites must follow this order.
    /// </summary>
    kBulletA,
    kBulletB,
    kBulletC,
    kLife
}

public enum ParticleType {
    kFireworks,
    kSprayParticle
}

public enum AnchorType {
    /// <summary>
    /// AnchorObject scales Left and Right along x and Top and Bottom along y, keeping the named
    /// edge in place.
    /// </summary>
    kAnchorLeft = 0,
    kAnchorRight,
    kAnchorTop,
    kAnchorBottom
}

public enum SnakeType {
    kHead,
    kBody,
    kTail
}
