/*
 * Tracks a scene's entities by code in a dictionary, in a flat list and in per-type sublists, and
 * parents their GameObjects under per-type transforms beneath one root. Initialize must run before
 * Add, or GetTypeRoot returns null and reparenting leaves entities unparented. Add, Remove and
 * RemoveAllRemoteObjects keep the dictionary, list and sublists in step. Update ticks the local
 * player first and then each other listed entity, and at least a second apart it recomputes which
 * NPCs, remote players and novice pets have hidden transforms, capping shown remote players at a
 * settings value. Uninitialize tears entities down, detaches their GameObjects and destroys the
 * root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;
using Common;

namespace PelroTo
{

public class EntityContainer
{

	public const float LQSize = 16;
	private BaseScene m_scene = null;
    /// <summary>
    /// The dictionary and the list hold the same entities. Remove swaps the last element into the
    /// freed slot, so list order is not kept after removals.
    /// </summary>
    private Dictionary<ulong, Entity> m_entityDict = new Dictionary<ulong, Entity>();
	private List<Entity> m_entityList = new List<Entity>();
	private Entity m_localPlayer = null;
	/// <summary>
	/// Stays 0 when there is no local player. Update and Uninitialize compare list entries against
	/// it to skip the local player.
	/// </summary>
	private ulong m_localPlayerCode = 0;
	private Transform m_parent = null;
	private Transform m_root = null;

	/// <summary>
	/// An entity is added to every sublist whose type check it passes, so one entity can sit in
	/// several sublists at once.
	/// </summary>
	private List<Character> sublistCharacter = new List<Character>(200);
	private List<Monster> sublistMonster = new List<Monster>(200);
	private List<Npc> sublistNpc = new List<Npc>(200);
	private List<Pet> sublistPet = new List<Pet>(200);
	private List<Player> sublistPlayer = new List<Player>(200);
	private List<Collection> sublistCollection = new List<Collection>(200);

	/// <summary>
	/// Type roots are created lazily, one per generic type argument.
	/// </summary>
	private Dictionary<Type, Transform> m_typeRootDict = new Dictionary<Type, Transform>();

	/// <summary>
	/// Returns null before Initialize or after Uninitialize. The key is typeof(T), the static
	/// argument and not the runtime type, so Add&lt;Entity&gt;(x) files x under "[Entity]" even
	/// when x is a Monster.
	/// </summary>
	public Transform GetTypeRoot<T>() where T : Entity
	{
		Transform typeRoot = null;
		if (m_root != null)
		{
			Type type = typeof(T);
			if (!m_typeRootDict.TryGetValue(type, out typeRoot))
			{
				GameObject typeRootGo = new GameObject(string.Format("[{0}]", type.Name));
				typeRoot = typeRootGo.transform;
				typeRoot.parent = m_root;
				m_typeRootDict.Add(type, typeRoot);
			}
		}
		return typeRoot;
	}

	public Transform root { get { return m_root; } }
    

    public Entity localPlayer { get { return m_localPlayer; } }
    
    public ulong playerCode { get { return m_localPlayerCode; } }

    /// <summary>
    /// With useCopy false the caller gets the internal list itself. RemoveAllRemoteObjects can
    /// replace that list with a new instance, so a held reference may go stale.
    /// </summary>
    public List<Entity> GetAll(bool useCopy = true)
    {
        List<Entity> list = null;
        if (!useCopy)
        {
            list = m_entityList;
        }
        else
        {
            list = new List<Entity>(m_entityList);   //防止迭代中修改
        }

        return list;
    }

	public EntityContainer(BaseScene scene)
	{
		m_scene = scene;
	}
	
	/// <summary>
	/// Always returns true. With a null parent the root stays at the scene's top level.
	/// </summary>
	public bool Initialize(Transform parent, Vector2 worldSize)
	{
		m_parent = parent;
		GameObject rootGo = new GameObject("[EntityContainer]");
		m_root = rootGo.transform;
		if (m_parent != null)
		{
			m_root.parent = m_parent;
		}
		return true;
	}
	
	/// <summary>
	/// The code is cached so that loops can compare codes without touching the player object.
	/// </summary>
	public void SetLocalPlayer(Entity player) {
		m_localPlayer = player;
		m_localPlayerCode = 0;
		if (m_localPlayer != null) {
			m_localPlayerCode = m_localPlayer.code;
		}
	}
	
	/// <summary>
	/// A duplicate code returns false and changes nothing. Remote players with a skin and unmounted
	/// pets also get a HUD entry.
	/// </summary>
	public bool Add<T>(T entity, bool reparent = true) where T : Entity
	{
		if (m_entityDict.ContainsKey(entity.code)) {
			return false;
		}
		if (reparent) {
			entity.gameObject.transform.parent = this.GetTypeRoot<T>();
		}
		m_entityDict.Add(entity.code, entity);
		m_entityList.Add(entity);

		AddToSubList(entity);

		//add to hud 
		if (entity is PelnoTra.RemotePlayer && entity.skin != null)
		{
			HUDSys.HUDManager.Add(entity as PelnoTra.RemotePlayer);
			// Remote players arriving while fewer than the limit are visible take a visible slot.
			// The slot is counted even when the invisible state hides the model.
			if (currRemotePlayerShowTransNum < maxRemotePlayerShowTransNum)
			{
                if (entity.pfsm != null && entity.pfsm.IsExistState((uint)RoleState.Invisible))
                {
                    entity.skin.hideTransform = true;
                }
                else {
                    entity.skin.hideTransform = false;
                }
				currRemotePlayerShowTransNum++;
			}
			else
			{
				// Beyond the limit the player starts hidden. A later Update pass can reveal it
				// once the count falls below the maximum.
				entity.skin.hideTransform = true;
			}
		}
		else if (entity is PelnoTra.Pet && !(entity as PelnoTra.Pet).mounted)
		{
			HUDSys.HUDManager.Add(entity as PelnoTra.Pet);
		}
		return true;
	}

	/// <summary>
	/// The checks are independent ifs rather than else-ifs, so every matching sublist receives the
	/// entity.
	/// </summary>
	void AddToSubList<T>(T entity) where T : Entity
	{
		if (entity is Character)
		{
			sublistCharacter.Add(entity as Character);
		}

		if (entity is Monster)
		{
			sublistMonster.Add(entity as Monster);
		}

		if (entity is Npc)
		{
			sublistNpc.Add(entity as Npc);
		}

		if (entity is Pet)
		{
			sublistPet.Add(entity as Pet);
		}

		if (entity is Player)
		{
			sublistPlayer.Add(entity as Player);
		}

		if (entity is Collection)
		{
			sublistCollection.Add(entity as Collection);
		}
	}

	void ClearSubList()
	{
		sublistCharacter.Clear();
		sublistMonster.Clear();
		sublistNpc.Clear();
		sublistPet.Clear();
		sublistPlayer.Clear();
		sublistCollection.Clear();
	}

	void RemoveFromSubList(ulong code)
	{
		RemoveSubListEntity<Character>(sublistCharacter, code);
		RemoveSubListEntity<Monster>(sublistMonster, code);
		RemoveSubListEntity<Npc>(sublistNpc, code);
		RemoveSubListEntity<Pet>(sublistPet, code);
		RemoveSubListEntity<Player>(sublistPlayer, code);
		RemoveSubListEntity<Collection>(sublistCollection, code);
	}

	/// <summary>
	/// Only the first match is removed. That is enough because Add rejects duplicate codes.
	/// </summary>
	void RemoveSubListEntity<T>(List<T> list, ulong code) where T : Entity
	{
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].code == code)
			{
				list.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// The local player is skipped in the list loop and uninitialized once, separately, afterwards.
	/// </summary>
	public void Uninitialize()
	{
		m_entityDict.Clear();
		if (m_entityList != null) {
			for (int i = 0; i < m_entityList.Count; ++i) {
				Entity entity = m_entityList[i];
				if (m_localPlayerCode != entity.code) {
					entity.Uninitialize();
				}
			}
			m_entityList.Clear();
		}

		ClearSubList();

		if (m_localPlayer != null) {
			m_localPlayer.Uninitialize();
			m_localPlayer = null;
		}
		// Children are detached before the root is destroyed, because destroying a GameObject also
		// destroys its children. The inner loop runs backward since each detach lowers childCount.
		if (m_root != null) {
			if (m_root.childCount > 0) {
				for (int i = 0; i < m_root.childCount; ++i) {
					Transform typeRoot = m_root.GetChild(i);
					if (typeRoot != null && typeRoot.childCount > 0) {
						for (int j = typeRoot.childCount - 1; j >= 0; --j) {
							typeRoot.GetChild(j).parent = null;
						}
					}
				}
			}
			UnityEngine.GameObject.Destroy(m_root.gameObject);
			m_root = null;
			m_typeRootDict.Clear();
		}
	}

	/// <summary>
	/// Non-local entities are uninitialized and dropped from the dictionary and sublists. Their
	/// GameObjects are not destroyed here, unlike in Remove. Local entities are copied into a new
	/// list that replaces the old one.
	/// </summary>
	public void RemoveAllRemoteObjects()
	{
		List<Entity> newList = null;
		for (int i = 0; i < m_entityList.Count; ++i)
		{
			Entity entity = m_entityList[i];
			if (!entity.IsLocal())
			{
				m_entityDict.Remove(entity.code);
				RemoveFromSubList(entity.code);
				entity.Uninitialize();
			}
			else
			{
				if (newList == null)
				{
					newList = new List<Entity>();
				}
				newList.Add(entity);
			}
		}

		if (newList != null)
		{
			m_entityList = newList;
		}
		else
		{
			m_entityList.Clear();
		}
	}

	/// <summary>
	/// If the local player rides as a passenger, its driver is found so that the driver is never
	/// hidden below.
	/// </summary>
	public void Update(float deltaTime) {
		Entity passengerEntity = null;
		if (m_localPlayer != null) {
			m_localPlayer.Update(deltaTime);
			if (m_localPlayer.m_mountAsPassenger)
			{
				EntityFState localPlayerCurState = (m_localPlayer as LocalPlayer).fsm.GetCurrentState();
				if (localPlayerCurState != null && localPlayerCurState is MountAsPassenger)
				{
					passengerEntity = (localPlayerCurState as MountAsPassenger).driver;
				}
			}
		}
        
		// Deltas of 0.4, 0.4 and 0.3 reach 1.1 on the third frame. The pass then runs and the
		// timer resets to 0, dropping the 0.1 remainder.
		updateHideTransformDelta += deltaTime;
		bool needUpdate = false;
		Vector2 centralPos = Vector2.zero;
		if(updateHideTransformDelta >= 1 && m_localPlayer != null)
		{
            maxRemotePlayerShowTransNum = Singleton<GameSettingData>.Instance.GetPlayerShowMaximum();
			updateHideTransformDelta = 0;
			centralPos = m_localPlayer.position2d;
			needUpdate = true;
		}
		int currShowRemotePlayerCount = 0;
		for (int i = 0; i < m_entityList.Count; ++i) {
			Entity entity = m_entityList[i];
			if (m_localPlayerCode != entity.code) {
				entity.Update(deltaTime);
				if (needUpdate && !Singleton<CinemaManager>.Instance.IsPlayingNow)
				{
					// An NPC is range-culled only when the guild lookup returns -1 and the config
					// does not pin it. It is hidden beyond 100 units of the local player.
					bool noNeedHideNpc = Singleton<Guild.GuildManager>.Instance.GetSnowIndexByID((uint)entity.entityId) == -1 && !Database.Cfgride.IsSetNpcNotDisappear(entity.entityId);
					if (entity is Npc && noNeedHideNpc && !(entity is LocalNpc))
					{
						entity.skin.hideTransform = Vector2.Distance(centralPos, entity.position2d) > 100f;
					}
					else if (entity is RemotePlayer)
					{
						if (entity == passengerEntity)
						{
							entity.skin.hideTransform = false;
						}
						else
						{
							// Each remote player moves the count by at most one. With max 5 and
							// count 7, the next two shown players are hidden and the count falls
							// to 5. With count 3, hidden players are revealed until it reaches 5.
							// A revealed player still stays hidden if it is invisible, yet it
							// takes the slot.
							if (currRemotePlayerShowTransNum > maxRemotePlayerShowTransNum && !entity.skin.hideTransform)
							{
								entity.skin.hideTransform = true;
								currRemotePlayerShowTransNum -= 1;
							}
							else if (currRemotePlayerShowTransNum < maxRemotePlayerShowTransNum && entity.skin.hideTransform)
							{
								entity.skin.hideTransform = (entity.pfsm.IsExistState((uint)RoleState.Invisible));
								currRemotePlayerShowTransNum += 1;
							}

							if (!entity.skin.hideTransform)
							{
								currShowRemotePlayerCount += 1;
							}
							HUDSys.HUDManager.GetInstance.HideHUD(entity as RemotePlayer, entity.skin.hideTransform);
						}
					}
                    else if (entity is PelnoTra.Pet)
                    {
                        PelnoTra.Pet pet = entity as PelnoTra.Pet;
                        // A novice pet that is not asleep copies its host's hidden state.
                        if (!pet.isSleep && pet.petType == PetType.Novice && pet.skin != null && pet.hostEntity != null && pet.hostEntity.skin != null && pet.hostEntity.skin.hideTransform !=
                        pet.skin.hideTransform)
                        {
                            pet.skin.hideTransform = pet.hostEntity.skin.hideTransform;
                        }
                    }
				}
			}
		}
		// The running counter is replaced by the players actually shown in this pass. The
		// passenger's driver is not counted.
		if (needUpdate)
		{
			currRemotePlayerShowTransNum = currShowRemotePlayerCount;
		}
	}

	public bool Contains(ulong code) {
        return m_entityDict.ContainsKey(code);
    }
    public void ForEach(Action<ulong, Entity> action) {
		if (m_entityList != null) {
			for (int i = 0; i < m_entityList.Count; ++i) {
				Entity entity = m_entityList[i];
				action(entity.code, entity);
			}
		}
    }
    /// <summary>
    /// Lookup by code goes through the dictionary.
    /// </summary>
    public Entity Find(ulong code) {
		Entity entity = null;
		if (m_entityDict.TryGetValue(code, out entity)) {
			return entity;
		}
        return null;
    }
	/// <summary>
	/// A linear scan over Character entities only, matching props.id. The first match wins.
	/// </summary>
	public Entity FindByID(ulong id) {
        Entity entity = null;
        for (int i = 0; i < m_entityList.Count; ++i)
        {
            entity = m_entityList[i];
			if (entity is Character && entity.props.id == id)
			{
				return entity;
			}
        }
        return null;
    }
	public List<Character> listCharacter
	{
		get 
		{
			return sublistCharacter;
		}
	}

	public List<Monster> listMonster
	{
		get 
		{
			return sublistMonster;
		}
	}

	public List<Npc> listNpc
	{
		get 
		{
			return sublistNpc;
		}
	}

	public List<Pet> listPet
	{
		get 
		{
			return sublistPet;
		}
	}

	public List<Player> listPlayer
	{
		get 
		{
			return sublistPlayer;
		}
	}

	public List<Collection> listCollection
	{
		get 
		{
			return sublistCollection;
		}
	}

    /// <summary>
    /// Builds a new list on every call and matches on the runtime type.
    /// </summary>
    public List<T> FindAll<T>() where T : Entity {
        List<T> list = new List<T>();
		if (m_entityList != null) {
			for (int i = 0; i < m_entityList.Count; ++i) {
				T entity = m_entityList[i] as T;
				if (entity != null) {
					list.Add(entity);
				}
			}
		}
        return list;
    }
    /// <summary>
    /// After the swap-with-last removal, the GameObject is destroyed unless the entity is the local
    /// player. The local player's GameObject is destroyed too when its CrossFlag equals 1.
    /// </summary>
    public bool Remove(ulong code) {
		Entity entity = null;
		if (m_entityDict.TryGetValue(code, out entity)) {
			m_entityDict.Remove(code);
			RemoveFromSubList(code);
			entity.Uninitialize();
			int idx = m_entityList.IndexOf(entity);
			int lastIdx = m_entityList.Count - 1;
			if (idx != -1) {
				if (idx < lastIdx) {
					m_entityList[idx] = m_entityList[lastIdx];
				}
				m_entityList.RemoveAt(lastIdx);
			}

			if (entity != null && (m_localPlayerCode != code || (entity as LocalPlayer).props.GetBaseProp<int>(RolebaseAttribute.CrossFlag) == 1))
			{
				if (entity.gameObject != null) {
					UnityEngine.GameObject.Destroy(entity.gameObject);
				}
			}
			return true;
		}
        return false;
    }



    /// <summary>
    /// 4294967296 counts as local and 4294967295 does not.
    /// </summary>
    public static bool IsLocalCode(ulong code) {
        return code > uint.MaxValue;
    }
    

    /// <summary>
    /// Seconds since the last visibility pass.
    /// </summary>
    private float updateHideTransformDelta = 0;
    /// <summary>
    /// The default of 5 applies until the first pass loads the value from the game settings.
    /// </summary>
    private uint maxRemotePlayerShowTransNum = 5;
    /// <summary>
    /// Add raises this count when it grants a slot. Each visibility pass rewrites it.
    /// </summary>
    private int currRemotePlayerShowTransNum = 0;
}

}
