/*
 * Builds ground warning markers in round, rectangle, cross and fan shapes as children of an owner
 * GameObject, and animates them by scrolling a texture. Each static Add method loads its prefab
 * from Resources the first time and keeps it in a static field. It then instantiates copies under
 * the owner and registers each copy and its "InSide" material on the owner's WarningFiled
 * component. Finally CalculationMesh rescales the meshes and can drape them onto the ground.
 * Update moves the texture offset from 0.5 to -0.4 over AniMoveTime seconds. DestoryField, or
 * DeleteWarningField for a whole hierarchy, removes the copies, their materials and the component.
 */
using UnityEngine;
using Common;
using System;
using System.Collections.Generic;

namespace WarningField
{
    /// <summary>
    /// Component on the owner object that tracks the spawned marker pieces and their materials, so
    /// they can be animated together and destroyed together.
    /// </summary>
    class WarningFiled : MonoBehaviour
    {
        // 圆形区域的警告区域
        const string _rountResPath = "Default/Combat/WarningFieldRound";
        /// <summary>
        /// Template prefab shared by every marker; it is loaded once, and later calls only
        /// instantiate it.
        /// </summary>
        static GameObject _roundResGo;
        /// <summary>
        /// Reference radius: the requested radius divided by 0.1 gives the x/z scale, so radius 3
        /// scales the mesh by 30.
        /// </summary>
        const float _roundRadious = 0.1f;

        // 矩形区域的警告区域
        const string _rectResPath = "Default/Combat/WarningFieldRect";
        static GameObject _rectResGo;
        /// <summary>
        /// The x scale is 2 * width / 0.1, so width works as a half-width: width 1 and height 5
        /// give scale (20, 1, 50).
        /// </summary>
        const float _rectWidth = 0.1f;
        const float _rectHeight = 0.1f;

        // 扇形区域的警告区域
        const string _fanShapedResPathLeft = "Default/Combat/WarningFieldFanShapedLeft";
        const string _fanShapedResPathCenter = "Default/Combat/WarningFieldFanShapedCenter";
        const string _fanShapedResPathRight = "Default/Combat/WarningFieldFanShapedRight";

        static GameObject _fanShapedLeftResGo;
        static GameObject _fanShapedCenterResGo;
        static GameObject _fanShapedRightResGo;
        const float _fanShapeRadious = 0.1f;
        /// <summary>
        /// Angular step between fan pieces; a fan is assembled from one left piece, one right piece
        /// and some center pieces, each turned by this amount.
        /// </summary>
        const float _fanShapeAngle = 30f;

        /// <summary>
        /// Spawned marker copies owned by this component; DestoryField destroys them.
        /// </summary>
        List<GameObject> _instGos = new List<GameObject>();
        /// <summary>
        /// Per-renderer material instances of the "InSide" children, whose texture offset Update
        /// scrolls.
        /// </summary>
        List<Material> _aniMaterials = new List<Material>();

        // 帧动画相关参数
        float _aniTimer = 0;
        /// <summary>
        /// Animation runs while _aniTimer &lt;= _aniMoveTime.
        /// </summary>
        float _aniMoveTime = 0;

        float AniMoveTime
        {
            get
            {
                return _aniMoveTime;
            }
            // Setting the duration also restarts the timer, so adding another marker to the same
            // owner restarts the scroll for every piece on it.
            set
            {
                _aniMoveTime = value;
                _aniTimer = 0;
            }
        }

        public void AddInstGos(GameObject go)
        {
            this._instGos.Add(go);
            // Only the "InSide" child is animated; reading Renderer.material gives that renderer
            // its own material instance, which is why DestoryField destroys the materials too.
            MeshRenderer rd = go.transform.FindChild("InSide").GetComponent<MeshRenderer>();
            if (rd != null)
            {
                this._aniMaterials.Add(rd.material);
            }
        }

        //  矩形区域的警告区域
        public static WarningFiled AddRectWarningField(GameObject owner, float width, float height, float aniTime = 1, System.Func<Vector3, Vector3> getHeightFunc = null)
        {
            if (owner == null)
            {
                return null;
            }

            WarningFiled ownerScript = UnityUtils.RequireComponent<WarningFiled>(owner);
            if (ownerScript == null)
            {
                return null;
            }

            if (_rectResGo == null)
            {
                _rectResGo = Resources.Load(_rectResPath) as GameObject;
                GameObject.DontDestroyOnLoad(_rectResGo);
            }

            // If the resource cannot be loaded, no marker is created and null is returned.
            if (_rectResGo == null)
            {
                return null;
            }

            GameObject warningFiled = GameObject.Instantiate(_rectResGo) as GameObject;
            ownerScript.AddInstGos(warningFiled);
            ownerScript.AniMoveTime = aniTime;

            warningFiled.transform.parent = owner.transform;
            UnityUtils.Reset(warningFiled.transform);

            // The scale is handed to CalculationMesh instead of the transform, so the vertices
            // themselves are resized.
            Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3(2 * width / _rectWidth, 1, height / _rectHeight));
            // CalculationMesh processes every MeshFilter under the owner, not just the copy
            // created here.
            CalculationMesh(owner.transform, scaleMatrix, getHeightFunc);

            return ownerScript;
        }

        // 十字交叉的矩形
        public static WarningFiled AddCrossRectWarningField(GameObject owner, float width, float height, float aniTime = 1, System.Func<Vector3, Vector3> getHeightFunc = null)
        {
            if (owner == null)
            {
                return null;
            }

            WarningFiled ownerScript = UnityUtils.RequireComponent<WarningFiled>(owner);
            if (ownerScript == null)
            {
                return null;
            }

            if (_rectResGo == null)
            {
                _rectResGo = Resources.Load(_rectResPath) as GameObject;
                GameObject.DontDestroyOnLoad(_rectResGo);
            }

            if (_rectResGo == null)
            {
                return null;
            }

            //添加4个小矩形形成十字的效果
            width -= 0.2f;
            // Four copies are rotated 0, 90, 180 and 270 degrees about Y, and each is pushed out
            // along its own forward axis by width. With width 1.0, the 90-degree arm sits at local
            // (1, 0, 0).
            for (int i = 0; i < 4; ++i)
            {
                GameObject warningFiled = GameObject.Instantiate(_rectResGo) as GameObject;
                ownerScript.AddInstGos(warningFiled);
                ownerScript.AniMoveTime = aniTime;
                warningFiled.transform.parent = owner.transform;
                UnityUtils.Reset(warningFiled.transform);

                Quaternion rotation = Quaternion.Euler(0, 90 * i, 0);
                Vector3 pos = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one).MultiplyPoint(new Vector3(0, 0, width));
                warningFiled.transform.localPosition = pos;
                warningFiled.transform.localRotation = rotation;
            }

            // Arm length becomes height minus the shortened width; e.g. width 1.2 and height 5
            // give width 1.0, height 4.0 and scale (20, 1, 40).
            height -= width;
            Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3(2 * width / _rectWidth, 1, height / _rectHeight));
            CalculationMesh(owner.transform, scaleMatrix, getHeightFunc);


            return ownerScript;
        }

        // 扇形区域的警告区域
        public static WarningFiled AddFanShapedWarningField(GameObject owner, float angle, float radius, float aniTime = 1, System.Func<Vector3, Vector3> getHeightFunc = null)
        {
            if (owner == null)
            {
                return null;
            }

            WarningFiled ownerScript = UnityUtils.RequireComponent<WarningFiled>(owner);
            if (ownerScript == null)
            {
                return null;
            }

            if (_fanShapedLeftResGo == null)
            {
                _fanShapedLeftResGo = Resources.Load(_fanShapedResPathLeft) as GameObject;
                GameObject.DontDestroyOnLoad(_fanShapedLeftResGo);
            }

            if (_fanShapedCenterResGo == null)
            {
                _fanShapedCenterResGo = Resources.Load(_fanShapedResPathCenter) as GameObject;
                GameObject.DontDestroyOnLoad(_fanShapedCenterResGo);
            }

            if (_fanShapedRightResGo == null)
            {
                _fanShapedRightResGo = Resources.Load(_fanShapedResPathRight) as GameObject;
                GameObject.DontDestroyOnLoad(_fanShapedRightResGo);
            }

            if (_fanShapedLeftResGo == null || _fanShapedCenterResGo == null || _fanShapedRightResGo == null)
            {
                return null;
            }

            // Piece count is angle / 30, bumped up by one when there is a remainder. Angle 100
            // gives 3.33, then 4.33, then 4 pieces, so 2 center pieces. Angle 90 gives 1 center
            // piece, and 60 gives none.
            float numerator = angle / _fanShapeAngle;
            if (numerator % 1 != 0)
            {
                numerator++;
            }

            int centerObjCount = (int)numerator - 2;
            ownerScript.AniMoveTime = aniTime;

            // The fan is centered on the owner's forward axis: for angle 90 the left piece sits at
            // -30, the right at +30, and the single center piece at -30 + 30 = 0.
            var angle_left_half = -(angle - _fanShapeAngle) / 2;
            {
                GameObject warningFiledLeft = GameObject.Instantiate(_fanShapedLeftResGo) as GameObject;
                warningFiledLeft.transform.parent = owner.transform;
                UnityUtils.Reset(warningFiledLeft.transform);
                warningFiledLeft.transform.localEulerAngles = new Vector3(0, angle_left_half, 0);
                ownerScript.AddInstGos(warningFiledLeft);
            }

            {
                GameObject warningFiledRight = GameObject.Instantiate(_fanShapedRightResGo) as GameObject;
                warningFiledRight.transform.parent = owner.transform;
                UnityUtils.Reset(warningFiledRight.transform);
                warningFiledRight.transform.localEulerAngles = new Vector3(0, (angle - _fanShapeAngle) / 2, 0);
                ownerScript.AddInstGos(warningFiledRight);
            }

            angle -= _fanShapeAngle * 2;
            for (int i = 0; i < centerObjCount; ++i)
            {
                GameObject warningFiledCenter = GameObject.Instantiate(_fanShapedCenterResGo) as GameObject;
                warningFiledCenter.transform.parent = owner.transform;
                UnityUtils.Reset(warningFiledCenter.transform);
                // Center piece i is placed (i + 1) steps of 30 degrees to the right of the left
                // piece.
                warningFiledCenter.transform.localEulerAngles = new Vector3(0, angle_left_half + (i + 1) * _fanShapeAngle, 0);
                ownerScript.AddInstGos(warningFiledCenter);
            }

            // The fan's radius is applied as a uniform x/z scale, the same way as for the round
            // marker.
            Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3(radius / _fanShapeRadious, 1, radius / _fanShapeRadious));
            CalculationMesh(owner.transform, scaleMatrix, getHeightFunc);

            return ownerScript;
        }

        // 圆形区域的警告区域
        public static WarningFiled AddRoundWarningField(GameObject owner, float radius, float aniTime = 1, System.Func<Vector3, Vector3> getHeightFunc = null)
        {
            if (owner == null)
            {
                return null;
            }

            WarningFiled ownerScript = UnityUtils.RequireComponent<WarningFiled>(owner);
            if (ownerScript == null)
            {
                return null;
            }

            if (_roundResGo == null)
            {
                _roundResGo = Resources.Load(_rountResPath) as GameObject;
                GameObject.DontDestroyOnLoad(_roundResGo);
            }

            if (_roundResGo == null)
            {
                return null;
            }

            GameObject warningFiled = GameObject.Instantiate(_roundResGo) as GameObject;
            ownerScript.AddInstGos(warningFiled);
            ownerScript.AniMoveTime = aniTime;

            warningFiled.transform.parent = owner.transform;
            UnityUtils.Reset(warningFiled.transform);

            Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3(radius / _roundRadious, 1f, radius / _roundRadious));
            CalculationMesh(owner.transform, scaleMatrix, getHeightFunc);

            return ownerScript;
        }

        /// <summary>
        /// Rewrites every MeshFilter vertex under the owner. With getHeightFunc, each vertex is
        /// scaled, taken to world space (localToWorld * scale), passed to getHeightFunc, and
        /// brought back into the filter's local space. Without it, only the scale is applied in
        /// local space.
        /// </summary>
        static void CalculationMesh(Transform owner, Matrix4x4 scaleMatrix, System.Func<Vector3, Vector3> getHeightFunc)
        {
            MeshFilter[] filters = owner.GetComponentsInChildren<MeshFilter>();
            if (filters == null)
            {
                return;
            }
            // The first transformed vertex sets a reference height shared by all filters. A later
            // vertex more than 2 units away from it is flattened to that height: with a reference
            // of 1.0, y 3.5 becomes 1.0, while y 2.9 is kept.
            float pos_y = float.MinValue;
            for (int i = 0; i < filters.Length; i++)
            {
                Matrix4x4 renderLevelMatrix = filters[i].transform.worldToLocalMatrix;
                Matrix4x4 filterMatirx = filters[i].transform.localToWorldMatrix * scaleMatrix;
                if (filters[i] != null && filters[i].mesh != null)
                {
                    Vector3[] vectors = filters[i].mesh.vertices;
                    for (int j = 0; j < vectors.Length; ++j)
                    {
                        if (getHeightFunc != null)
                        {
                            vectors[j] = getHeightFunc(filterMatirx.MultiplyPoint3x4(vectors[j]));
                            if (pos_y <= float.MinValue)
                            {
                                pos_y = vectors[j].y;
                            }
                            if (Mathf.Abs(pos_y -vectors[j].y) > 2)
                            {
                                vectors[j].y = pos_y;
                            }
                            vectors[j] = renderLevelMatrix.MultiplyPoint3x4(vectors[j]);
                        }
                        else
                        {
                            vectors[j] = scaleMatrix.MultiplyPoint3x4(vectors[j]);
                        }
                    }

                    // mesh.vertices returns a copy of the array, so the edited array must be
                    // assigned back for the change to show.
                    filters[i].mesh.vertices = vectors;
                }
            }
        }

        //将警告区域从地面删除
        public static void DeleteWarningField(GameObject go)
        {
            // Tears down every WarningFiled component found on go and its children.
            WarningFiled[] _filedScripts = go.GetComponentsInChildren<WarningFiled>();
            if (_filedScripts == null)
            {
                return;
            }

            for (int i = 0; i < _filedScripts.Length; i++)
            {
                _filedScripts[i].DestoryField();
            }
        }

        /// <summary>
        /// Destroys the marker copies and their material instances immediately, empties both lists,
        /// then removes this component itself.
        /// </summary>
        public void DestoryField()
        {
            for (int i = 0; i < _instGos.Count; i++)
            {
                DestroyImmediate(this._instGos[i]);
            }
            for (int i = 0; i < this._aniMaterials.Count; i++)
            {
                DestroyImmediate(this._aniMaterials[i]);
            }
            this._instGos.Clear();
            this._aniMaterials.Clear();
            DestroyImmediate(this);
        }

        void Update()
        {
            float aniPercent = 1;
            // Once the timer passes the duration, aniPercent stays at 1 and the offset rests at
            // -0.4. With a duration of 1 and a timer of 0.5, v = Lerp(0.5, -0.4, 0.5) = 0.05.
            // Mathf.Lerp clamps t, so a duration of 0 jumps straight to the end.
            if (_aniTimer <= _aniMoveTime)
            {
                _aniTimer += Time.deltaTime;
                aniPercent = _aniTimer / _aniMoveTime;
            }

            float v = Mathf.Lerp(0.5f, -0.4f, aniPercent);
            for(int i = 0; i < this._aniMaterials.Count; ++i)
            {
                Material mat = _aniMaterials[i];
                if(mat != null)
                {
                    mat.SetTextureOffset("_MainTex", new Vector2(0, v));
                }
            }
        }
    }
}
