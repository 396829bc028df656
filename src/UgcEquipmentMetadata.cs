using System;

/// <summary>
/// 装備専用メタデータ
/// </summary>
[Serializable]
public class UgcEquipmentMetadata : UgcBaseMetadata
{
    /// <summary>
    /// 武器タイプ
    /// </summary>
    public WeaponTypes UGC_WEAPON_TYPE;

    /// <summary>
    /// オーブタイプ
    /// </summary>
    public string UGC_EQUIP_TYPE;

    /// <summary>
    /// 装備場所１
    /// </summary>
    public EquipPoint UGC_EQUIP_POINT1;

    /// <summary>
    /// 装備部位１アタッチポイントID
    /// </summary>
    public string UGC_EQUIP_ATTACH_ID1;

    /// <summary>
    /// 頭部装備フラグ
    /// </summary>
    public bool UGC_HEAD_FLAG;

    /// <summary>
    /// プラグインのバージョン
    /// </summary>
    public string PLUGIN_VERSION;

    /// <summary>
    /// 装備場所enum
    /// </summary>
    public enum EquipPoint { r_hand = 100, l_hand = 200, head = 300, body = 400, leg = 500, back = 600, shoulder = 700 }

    /// <summary>
    /// 武器カテゴリenum
    /// </summary>
    public enum WeaponTypes { sword = 0, dagger = 1, staff = 3, glove = 9, gun = 10, shield = 100 }

    /// <summary>
    /// Each per-hand subset reuses the numeric values of WeaponTypes, so a value cast between these
    /// enums and WeaponTypes keeps the same kind. A new member here needs the same number it has in
    /// WeaponTypes.
    /// </summary>
    public enum WeaponTypesRight { sword = 0, dagger = 1, staff = 3, glove = 9, gun = 10 }
    /// <summary>
    /// The left hand allows shield but no dagger, staff or gun. The right hand allows the reverse.
    /// </summary>
    public enum WeaponTypesLeft { sword = 0, glove = 9, shield = 100 }
    /// <summary>
    /// Both arm slots allow only glove.
    /// </summary>
    public enum WeaponTypesLeftArm { glove = 9 }
    public enum WeaponTypesRightArm { glove = 9 }
}
