using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using PelnoTra;

namespace WarningField
{
    public class WarningFiledInst
    {
        /// <summary>
        /// Counter shared by all instances and pre-incremented, so the first ID is 2; 0 is kept for
        /// a failed add.
        /// </summary>
        static uint _idCounter = 1;

        WarningFieldShape _areaType = WarningFieldShape.RectangleFrame;

        PelroTo.Entity _host = null;
        uint _id = 0;

        GameObject _ownerGo = null;
        Transform _ownerTrans = null;
        WarningFiled _filedScript = null;

        float _maxLifeTime = 0; // 警告持续时间
        float _lifeTimer = 0;
        bool _syncPos = false;
        bool _syncDir = false;

        float _skillParam1 = 0;
        float _skillParam2 = 0;


        /// <summary>
        /// A lifetime of 0 or less means the field never finishes by itself and must be removed by
        /// ID or by host.
        /// </summary>
        public bool IsFinish { get { return _maxLifeTime <= 0 ? false : _lifeTimer >= _maxLifeTime; } }
        public uint ID { get { return _id; } }
        public PelroTo.Entity Host { get { return _host; } }
        public Vector2 Position2D { get { return new Vector2(_ownerTrans.position.x, _ownerTrans.position.z); } }
        public Vector2 Forward2D { get { return new Vector2(_ownerTrans.forward.x, _ownerTrans.forward.z); } }
        public WarningFieldShape AreaType { get { return _areaType; } }
        public float SkillParam1 { get { return _skillParam1; } }
        public float SkillParam2 { get { return _skillParam2; } }
        public float LifeTimer { get { return _lifeTimer; } }

        public WarningFiledInst(Character host, bool syncPos, bool syncDir, WarningFieldShape areaType, float param1, float param2, float aniTime)
        {
            _host = host;

            // host.props.id is read before any null check, so host must not be null.
            this._ownerGo = new GameObject(string.Format("{0}_{1}", host.GetType().Name, _host.props.id));
            this._ownerTrans = this._ownerGo.transform;
            this._ownerTrans.parent = WarningFiledManager.WFRoot;
            this._ownerTrans.position = host.position;
            this._ownerTrans.forward = host.GetFacingDirection();

            this._syncPos = syncPos;
            this._syncDir = syncDir;
            // The field stays up 0.5 s after its animation ends before the manager removes it.
            this._maxLifeTime = aniTime + 0.5f;
            this._lifeTimer = 0;
            this._id = ++_idCounter;

            _areaType = areaType;
            _skillParam1 = param1;
            _skillParam2 = param2;
            switch (areaType)
            {
                case WarningFieldShape.RectangleFrame:
                    {
                        //矩形警告区域
                        this._filedScript = WarningFiled.AddRectWarningField(_ownerGo, param1, param2, aniTime, GetHeightFunc);
                    }
                    break;
                case WarningFieldShape.SectorFrame:
                    {
                        //扇形警告区域
                        this._filedScript = WarningFiled.AddFanShapedWarningField(_ownerGo, param1, param2, aniTime, GetHeightFunc);
                    }
                    break;
                case WarningFieldShape.CircleFrame:
                    {
                        //圆形警告区域
                        this._filedScript = WarningFiled.AddRoundWarningField(_ownerGo, param1, aniTime, GetHeightFunc);
                    }
                    break;
                case WarningFieldShape.CrossRect:
                    {
                        //十字交叉的矩形警告区域
                        this._filedScript = WarningFiled.AddCrossRectWarningField(_ownerGo, param1, param2, aniTime, GetHeightFunc);
                    }
                    break;
                // This constructor builds no mesh for CenterCircleFrame, so _filedScript stays
                // null.
                case WarningFieldShape.CenterCircleFrame:
                    break;
            }
        }

        public WarningFiledInst(Character host, Vector3 pos, WarningFieldShape areaType, float param1, float param2, float aniTime)
        {
            _host = host;

            this._ownerGo = new GameObject(string.Format("{0}_{1}", host.GetType().Name, _host.props.id));
            this._ownerTrans = this._ownerGo.transform;
            this._ownerTrans.parent = WarningFiledManager.WFRoot;
            this._ownerTrans.position = pos;
            this._ownerTrans.forward = host.GetFacingDirection();

            this._syncPos = false;
            this._syncDir = false;
            this._maxLifeTime = aniTime + 0.5f;
            this._lifeTimer = 0;
            this._id = ++_idCounter;

            _areaType = areaType;
            _skillParam1 = param1;
            _skillParam2 = param2;
            switch (areaType)
            {
                case WarningFieldShape.RectangleFrame:
                    {
                        //矩形警告区域
                        this._filedScript = WarningFiled.AddRectWarningField(_ownerGo, param1, param2, aniTime, GetHeightFunc);
                    }
                    break;
                case WarningFieldShape.SectorFrame:
                    {
                        //扇形警告区域
                        this._filedScript = WarningFiled.AddFanShapedWarningField(_ownerGo, param2, param1, aniTime, GetHeightFunc);
                    }
                    break;
                case WarningFieldShape.CircleFrame:
                case WarningFieldShape.CenterCircleFrame:
                    {
                        //圆形警告区域
                        this._filedScript = WarningFiled.AddRoundWarningField(_ownerGo, param2, aniTime, GetHeightFunc);
                    }
                    break;
                case WarningFieldShape.CrossRect:
                    {
                        //十字交叉的矩形警告区域
                        this._filedScript = WarningFiled.AddCrossRectWarningField(_ownerGo, param1, param2, aniTime, GetHeightFunc);
                    }
                    break;
            }
        }

        Vector3 GetHeightFunc(Vector3 pos)
        {
            float height = 0;
            // The result of the terrain query is not checked; if it fails the height is 0.1.
            BaseScene.GetHeightOnTerrain(pos.x, pos.z, out height);
            // Lifted 0.1 above the ground so the mesh does not flicker against the terrain.
            height += 0.1f;
            pos.Set(pos.x, height, pos.z);
            return pos;
        }

        public void Destroy()
        {
            if (_filedScript != null)
            {
                _filedScript.DestoryField();
            }

            // The owner is removed at the end of the frame, while the field pieces are removed at
            // once.
            GameObject.Destroy(_ownerGo);
        }

        public void Update()
        {

            if (this._maxLifeTime > 0 && this._lifeTimer < this._maxLifeTime)
            {
                this._lifeTimer += Time.deltaTime;
            }

            if (_syncPos)
            {
                // With syncPos or syncDir set, the host must stay valid for as long as the field
                // exists.
                _ownerTrans.position = _host.position;
            }

            if (_syncDir)
            {
                _ownerTrans.forward = _host.GetFacingDirection();
            }
        }
    }

    public class WarningFiledManager : Singleton<WarningFiledManager>
    {
        const string WarningRootName = "[WarningRoot]";
        /// <summary>
        /// The root is static and made only once; Uninitialize leaves it in place.
        /// </summary>
        static Transform _root;
        static GameObject _rootGo;

        public static Transform WFRoot { get { return _root; } }
        public List<WarningFiledInst> FiledList { get { return _filedList; } }

        List<WarningFiledInst> _filedList = new List<WarningFiledInst>();

        public override void Initialize()
        {
            base.Initialize();

            if (_root == null)
            {
                GameObject go = new GameObject(WarningRootName);
                _root = go.transform.gameObject.transform;
                _root.transform.parent = Common.Root.root;
            }
        }

        public override void Uninitialize()
        {
            for (int i = 0; i < _filedList.Count; i++)
            {
                _filedList[i].Destroy();
            }
            _filedList.Clear();
        }

        public bool Refrash()
        {
            // Goes from the end backwards so RemoveAt does not skip the next entry.
            for (int i = _filedList.Count - 1; i >= 0; i--)
            {
                _filedList[i].Update();
                if (_filedList[i].IsFinish)
                {// 移除
                    _filedList[i].Destroy();
                    _filedList.RemoveAt(i);
                }
            }
            return true;
        }

        /// <summary>
        /// Fields that no branch sets keep the values the caller passed in. For fans param1 is the
        /// half angle and param2 the reach.
        /// </summary>
        void GetShapeType(SkillProtoClient skillInfo, ref WarningFieldShape shapeType, ref float paramters1, ref float paramters2)
        {
            if (skillInfo != null)
            {
                if (skillInfo.m_targetSearchType == TargetSearchType.Around)
                {// 自身周围
                    shapeType = WarningFieldShape.CircleFrame;
                    paramters1 = skillInfo.m_baseData.AoeRange;

                }
                else if(skillInfo.m_targetSearchType == TargetSearchType.Space)
                {// 中心点
                     shapeType = WarningFieldShape.CenterCircleFrame;
                     paramters1 = skillInfo.m_baseData.AoeRange;
                }
                else if (skillInfo.m_targetSearchType == TargetSearchType.FaceFan || skillInfo.m_targetSearchType == TargetSearchType.FaceFrame)
                {// 自身前方
                    shapeType = WarningFieldShape.RectangleFrame;
                    paramters1 = skillInfo.m_baseData.Ranger + skillInfo.m_baseData.AoeRange;
                    paramters2 = skillInfo.m_baseData.AoeAngle;
                }
                else if (skillInfo.m_targetSearchType == TargetSearchType.FaceArroundFan || skillInfo.m_targetSearchType == TargetSearchType.FaceArroundFrame)
                {// 自身前方
                    shapeType = WarningFieldShape.SectorFrame;
                    paramters1 = skillInfo.m_baseData.AoeAngle / 2;
                    paramters2 = skillInfo.m_baseData.Ranger + skillInfo.m_baseData.AoeRange;
                }
                else if (skillInfo.m_targetSearchType == TargetSearchType.Cross)
                {// 自身周围 + 前方
                    shapeType = WarningFieldShape.CrossRect;
                    paramters1 = skillInfo.m_baseData.Ranger + skillInfo.m_baseData.AoeRange;
                    paramters2 = skillInfo.m_baseData.AoeAngle;
                }
            }
        }

        public void AddFiled(Character entity, SkillProtoClient skillInfo, float time)
        {
            var monster = entity as Monster;
            var player = entity as Player;
            if (monster != null || player != null)
            {
                // 服务端处理主动技能（伤害类的技能，并且是aoe的）  才有显示出范围指示器
                if (skillInfo != null && skillInfo.m_isAoe == AOEType.Aoe)
                {
                    WarningFieldShape shapeType = WarningFieldShape.RectangleFrame;
                    float paramters1 = 0;
                    float paramters2 = 0;
                    GetShapeType(skillInfo, ref shapeType, ref paramters1, ref paramters2);
                    // Parameters are passed swapped, so the positional overload gets param1 =
                    // angle or half-width and param2 = reach or radius. A circle's radius
                    // therefore arrives as param2, as that constructor expects.
                    AddFiled(entity, entity.position, shapeType, paramters2, paramters1, time);

                }
            }
        }

        public uint AddFiled(Character host, bool syncPos, bool syncDir, WarningFieldShape areaType, float param1, float param2, float aniTime)
        {
            if (host == null)
            {
                return 0;
            }

            // The instance is added even if its shape failed to build; it is still timed and
            // removed.
            WarningFiledInst inst = new WarningFiledInst(host, syncPos, syncDir, areaType, param1, param2, aniTime);
            this._filedList.Add(inst);

            return inst.ID;
        }

        public uint AddFiled(Character host, Vector3 pos, WarningFieldShape areaType, float param1, float param2, float aniTime)
        {
            if (host == null)
            {
                return 0;
            }

            WarningFiledInst inst = new WarningFiledInst(host, pos, areaType, param1, param2, aniTime);
            this._filedList.Add(inst);

            return inst.ID;
        }

        /// <summary>
        /// Removes every entry with this ID; IDs are unique, so at most one matches.
        /// </summary>
        public void RemoveFiled(uint id)
        {
            for (int i = _filedList.Count - 1; i >= 0; i--)
            {
                if (_filedList[i].ID == id)
                {
                    _filedList[i].Destroy();
                    _filedList.RemoveAt(i);
                }
            }
        }

        public void RemoveFiled(PelroTo.Entity host)
        {
            for (int i = _filedList.Count - 1; i >= 0; i--)
            {
                if (_filedList[i].Host == host)
                {
                    _filedList[i].Destroy();
                    _filedList.RemoveAt(i);
                }
            }
        }

    }
}
