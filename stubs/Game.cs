// Stand-in for the game's own types, which can't be had here: only the members that src/ patches or sets.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SE_Rested {
    public float m_TTLPerComfortLevel;
    public int m_comfortLevel;
    public float m_ttl;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateTTL() {
        m_ttl = m_comfortLevel * m_TTLPerComfortLevel;
    }
}

public class Player {
    public float m_staminaRegen;
    public float m_stamina;
    public float m_maxStamina;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateStats(float dt) {
        // Only stamina changes here, at once; the game's Player.UpdateStats also updates other
        // stats and waits out a regen delay after stamina is spent.
        m_stamina = Math.Min(m_maxStamina, m_stamina + m_staminaRegen * dt);
    }
}

public class ObjectDB : MonoBehaviour {
    public static ObjectDB instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Awake() {
        instance = this;
    }
}

public class ItemDrop : MonoBehaviour {
    public ItemData m_itemData = new ItemData();

    public class ItemData {
        public SharedData m_shared = new SharedData();

        public bool IsWeapon() => m_shared.m_itemType is ItemType.OneHandedWeapon or ItemType.TwoHandedWeapon or ItemType.Bow;
    }

    public class SharedData {
        public ItemType m_itemType;
        public DamageTypes m_damages;
    }

    public struct DamageTypes {
        public float m_pierce;
    }

    public enum ItemType {
        Material,
        OneHandedWeapon,
        TwoHandedWeapon,
        Bow
    }
}

public class DropTable {
    public int m_dropMin;
    public int m_dropMax;
    public float m_dropChance;
}

public class MineRock : MonoBehaviour {
    public DropTable m_dropItems = new DropTable();
}

public class CraftingStation : MonoBehaviour {
    public float m_rangeBuild;
    public float m_discoverRange;
}

public class CircleProjector : MonoBehaviour {
    public float m_radius;
}

public class Piece : MonoBehaviour {
    public Requirement[] m_resources;

    public class Requirement {
        public int m_amount;
    }
}

public class Recipe : ScriptableObject {
    public int m_amount;
}

public class Tameable : MonoBehaviour {
    public float m_tamingTime;
}
