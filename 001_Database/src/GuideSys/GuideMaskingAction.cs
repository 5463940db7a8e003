/*
 * Darkens the screen around a guide target while leaving the target uncovered, in one of three
 * styles: a full-screen texture, a mesh with a round hole, or a mesh with a rectangular hole. A
 * mesh style only comes from AnalyzeRes, which also builds the hole outline in mVertexList and the
 * outer frame in mScreenBounds. UIAction then lays out four clickable edge sprites around the
 * target and, for a mesh style, moves the mesh vertices to the current target. Triangle indices
 * are rebuilt only when the style differs from the one last drawn, which is kept in oldStyle.
 * Clicks on the edge sprites and on the mesh run the action set through SetMouseDownAction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;

namespace GuideSys
{
    internal class GuideMaskingAction : GuideUIAction
    {
        /// <summary>
        /// Hole style set by AnalyzeRes: '2' is a round mesh hole, '3' a rectangular mesh hole, and
        /// any other value uses the full-screen texture.
        /// </summary>
        private char style = '1';
        /// <summary>
        /// Style used by the last UIAction; when style differs from it, the refresh methods rebuild
        /// the triangle indices, otherwise they only move the vertices.
        /// </summary>
        private char oldStyle = '1';

        /// <summary>
        /// Hole outline. For the circle these are points around the origin, later shifted to the
        /// target center; for the rectangle they are the four inner corners, already placed at the
        /// target. In the mesh they follow the four mScreenBounds corners, from vertex index 4
        /// onward.
        /// </summary>
        private List<Vector3> mVertexList = new List<Vector3>();
        /// <summary>
        /// Outer corners of the mesh in the order top-left, top-right, bottom-right, bottom-left,
        /// so they become vertices 0 to 3 and the index tables can name them directly.
        /// </summary>
        private List<Vector3> mScreenBounds = new List<Vector3>();

        /// <summary>
        /// Default radius of the round hole; a positive radius in the resource string replaces it.
        /// </summary>
        private float mHoleRadius = 60f;

        private Mesh mMaskMeshInstance;
        private GameObject mMaskMesh;

        // 挖洞效果的遮罩，包含四个紧挨着待引导区域的遮罩
        private UITexture mMaskFullScreen;
        private UISprite mMaskTop;
        private UISprite mMaskLeft;
        private UISprite mMaskRight;
        private UISprite mMaskBottom;

        /// <summary>
        /// Colliders on the four edge sprites, resized in UIAction to match each sprite so clicks
        /// on the darkened edges are caught.
        /// </summary>
        private BoxCollider mBoxTop;
        private BoxCollider mBoxLeft;
        private BoxCollider mBoxRight;
        private BoxCollider mBoxBottom;

        private Texture2D mBackTexture;

        public GuideMaskingAction(GameObject masking, GuideSysPanel uiPanel)
            : base(masking, uiPanel)
        {
            this.mGuideActionType = GUIDEACTION.Mask;
            //----------------------------------------------
            this.mMaskTop = this.mRoot.transform.FindChild("top").GetComponent<UISprite>();
            this.mMaskLeft = this.mRoot.transform.FindChild("left").GetComponent<UISprite>();
            this.mMaskRight = this.mRoot.transform.FindChild("right").GetComponent<UISprite>();
            this.mMaskBottom = this.mRoot.transform.FindChild("bottom").GetComponent<UISprite>();

            this.mBoxTop = this.mMaskTop.GetComponent<BoxCollider>();
            this.mBoxLeft = this.mMaskLeft.GetComponent<BoxCollider>();
            this.mBoxRight = this.mMaskRight.GetComponent<BoxCollider>();
            this.mBoxBottom = this.mMaskBottom.GetComponent<BoxCollider>();

            this.mMaskFullScreen = this.mRoot.transform.FindChild("fullScreen").GetComponent<UITexture>();

            this.mMaskMesh = this.mRoot.transform.FindChild("mesh").gameObject;

            // Loaded here and unloaded in Release.
            this.mBackTexture = Resources.Load<Texture2D>("Textures/UI/Masking_Black");
            mMaskFullScreen.mainTexture = mBackTexture;

            // Creates the mesh and its material once; the vertices and triangles are filled in
            // later by AnalyzeRes and UIAction.
            this.CreateMeshMask();

            // Only the four edge sprites get this handler; the mesh gets its own handler in
            // SetMouseDownAction.
            UIEventListener.Get(this.mMaskTop.gameObject).onClick = this.OnClickMask;
            UIEventListener.Get(this.mMaskLeft.gameObject).onClick = this.OnClickMask;
            UIEventListener.Get(this.mMaskRight.gameObject).onClick = this.OnClickMask;
            UIEventListener.Get(this.mMaskBottom.gameObject).onClick = this.OnClickMask;
        }

        /// <summary>
        /// Runs the configured mouse-down action first, then asks GuideSysManager to re-check the
        /// current guide step.
        /// </summary>
        private void OnClickMask(GameObject go)
        {
            if (this.mMouseDownAction != null)
            {
                this.mMouseDownAction();
            }
            Singleton<GuideSysManager>.Instance.CheckGuideValidity();
        }

        public override void Release()
        {
            base.Release();

            // 释放所占用的内存
            if (this.mBackTexture != null)
            {
                // Resources.UnloadAsset frees the texture; the field is cleared afterwards, so a
                // second Release skips the unload.
                Resources.UnloadAsset(this.mBackTexture);
            }
            mBackTexture = null;
        }

        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0f, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            // overAction and cfg are not passed to the base; cfg is kept in mCfg below, where
            // CreateRectVertex reads it.
            base.UIAction(target, data, waitingTime);

            if (this.mRoot == null || target == null)
            {
                return;
            }

            this.mCfg = cfg;

            // Target height is rounded up, then down to an even number, so the side masks have a
            // whole half-height (see the note on jaggies). For example, top 150.4 and bottom 100
            // give 51, which becomes 50.
            int height = Mathf.CeilToInt(this.mTargetTop.y - this.mTargetBottom.y);
            if (height % 2 != 0)//锯齿齿
            {
                height = height - 1;
            }

            // 上遮罩
            this.mMaskTop.transform.localPosition = new Vector3(0f, this.mTargetTop.y, this.mTargetTop.z);

            // 左遮罩
            this.mMaskLeft.transform.localPosition = this.mTargetLeft;

            // 右遮罩
            this.mMaskRight.transform.localPosition = this.mTargetRight;

            // 下遮罩
            this.mMaskBottom.transform.localPosition = new Vector3(0f, this.mTargetBottom.y, this.mTargetBottom.z);

            // 全屏遮罩
            this.mMaskFullScreen.transform.localPosition = Vector3.zero;

            // 应该遮盖到的区域
            this.mMaskTop.width = this.mWidth == 0 ? this.mWidth : this.mWidth + 5;
            // The top mask is 5 units wider than mWidth and 1 unit taller than the top margin; a
            // zero size is kept at zero rather than padded.
            this.mMaskTop.height = this.mMarginTop == 0 ? this.mMarginTop : this.mMarginTop + 1;
            // The collider matches the sprite and is centered half a height above the sprite's
            // position, so it extends upward, away from the target.
            this.mBoxTop.size = new Vector3(this.mMaskTop.width, this.mMaskTop.height, 0);
            this.mBoxTop.center = new Vector3(0f, this.mMaskTop.height * 0.5f, 0f);

            this.mMaskLeft.width = this.mMarginLeft == 0 ? this.mMarginLeft : this.mMarginLeft + 5;
            // Side masks take the even height only when the target has a height; otherwise they
            // are zero high.
            this.mMaskLeft.height = this.mTargetHeight == 0 ? this.mTargetHeight : height;
            this.mBoxLeft.size = new Vector3(this.mMaskLeft.width, this.mMaskLeft.height, 0);
            // Likewise, the left collider extends leftward, the right one rightward and the bottom
            // one downward, each away from the target.
            this.mBoxLeft.center = new Vector3(-this.mMaskLeft.width * 0.5f, 0f, 0f);

            this.mMaskRight.width = this.mMarginRight == 0 ? this.mMarginRight : this.mMarginRight + 5;
            this.mMaskRight.height = this.mTargetHeight == 0 ? this.mTargetHeight : height;
            this.mBoxRight.size = new Vector3(this.mMaskRight.width, this.mMaskRight.height, 0);
            this.mBoxRight.center = new Vector3(this.mMaskRight.width * 0.5f, 0f, 0f);

            this.mMaskBottom.width = this.mWidth == 0 ? this.mWidth : this.mWidth + 5;
            this.mMaskBottom.height = this.mMarginBottom == 0 ? this.mMarginBottom : this.mMarginBottom + 1;
            this.mBoxBottom.size = new Vector3(this.mMaskBottom.width, this.mMaskBottom.height, 0);
            this.mBoxBottom.center = new Vector3(0f, -this.mMaskBottom.height * 0.5f, 0f);

            // Top and bottom masks are moved to the right mask's position minus and plus half its
            // even height, so they meet the side masks instead of the unrounded target edges; both
            // take mTargetBottom.z.
            float PosY = (this.mMaskRight.transform.localPosition.y - this.mMaskRight.height * 0.5f);
            this.mMaskBottom.transform.localPosition = new Vector3(0f, PosY, this.mTargetBottom.z);
            PosY = this.mMaskRight.transform.localPosition.y + this.mMaskRight.height * 0.5f;
            this.mMaskTop.transform.localPosition = new Vector3(0f, PosY, this.mTargetBottom.z);

            // The full-screen texture is 10 units larger than the screen size in each direction.
            this.mMaskFullScreen.width = this.mWidth + 10;
            this.mMaskFullScreen.height = this.mHeight + 10;

            this.mRoot.SetActive(true);

            // Styles '2' and '3' draw the darkened area with the mesh and hide the full-screen
            // texture; any other style shows the texture and hides the mesh.
            if (this.style == '2')
            {
                this.RefrashCircleVertex();

                this.mMaskMesh.SetActive(true);

                this.mMaskFullScreen.gameObject.SetActive(false);
            }
            else if (this.style == '3')
            {
                this.RefrashRectVertex();

                this.mMaskMesh.SetActive(true);

                this.mMaskFullScreen.gameObject.SetActive(false);
            }
            else
            {
                this.mMaskMesh.SetActive(false);

                this.mMaskFullScreen.gameObject.SetActive(true);
            }
            // Recorded after the refresh, so the next call with the same style only moves
            // vertices.
            this.oldStyle = style;
        }

        public override void SetMouseDownAction(Action action)
        {
            base.SetMouseDownAction(action);

            // Mesh clicks run only the mouse-down action, without the guide validity check that
            // OnClickMask adds; each call replaces the previous handler.
            UIEventListener.Get(this.mMaskMesh.gameObject).onClick = delegate(GameObject GameObject) {
                if (this.mMouseDownAction != null)
                {
                    this.mMouseDownAction();
                }
            };
        }

        public override void AnalyzeRes(string resControl)
        {
            if (string.IsNullOrEmpty(resControl))
            {
                return;
            }

            // Entries are separated by '||'. Only the first entry that starts with '1' is read,
            // and the loop stops there.
            List<string> list = new List<string>(resControl.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries));
            foreach (string info in list)
            {
                if (Regex.IsMatch(info, "^1"))
                {
                    // After the '1&' prefix is removed, the first remaining character is the
                    // style.
                    string types = Regex.Replace(info, "^1&", "");
                    this.style = types[0];
                    if (types[0] == '2')
                    {
                        // For the round style, the text after '1&', one digit and '&' is the
                        // radius, so '1&2&80' gives 80. A zero or negative value keeps the current
                        // radius.
                        int redius = int.Parse(Regex.Replace(info, "^1&\\d&", ""));
                        if (redius > 0)
                        {
                            this.mHoleRadius = redius;
                        }
                        // The outline is built from the radius and the current screen size;
                        // UIAction only moves it to the target.
                        this.CreateCircleVertex();
                    }
                    if (types[0] == '3')
                    {
                        // The rectangle uses the target edges and mCfg as they stand now. UIAction
                        // later recomputes the inner corners but keeps the outer frame built here.
                        this.CreateRectVertex();
                    }
                    break;
                }
            }
        }

        private void CreateMeshMask()
        {
            MeshFilter filter = this.mMaskMesh.GetComponent<MeshFilter>();
            Mesh mesh = new Mesh();
            // HideAndDontSave keeps the generated mesh out of the hierarchy, out of saved data and
            // out of unused-asset cleanup.
            mesh.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
            filter.mesh = mesh;
            this.mMaskMeshInstance = mesh;

            // Each mask gets its own material instance, tinted near-black at 0.75 alpha.
            Material material = new Material(Shader.Find("Bramero/UI/TintColor"));
            material.hideFlags = UnityEngine.HideFlags.HideAndDontSave;

            material.SetColor("_TintColor", new Color(0.1f, 0.1f, 0.1f, 0.75f));

            this.mMaskMesh.GetComponent<MeshRenderer>().material = material;
        }

        private void CreateCircleVertex()
        {
            this.mVertexList.Clear();
            this.mScreenBounds.Clear();
            // Makes 60 points, one every 6 degrees, starting at angle 0 on the right and going
            // counterclockwise; 0.01745329 converts degrees to radians.
            float n = 0f;
            float spanRadius = 6f;
            float borderWidth = 500f;
            for (int i = 0; (float)i < 360f / spanRadius; i++)
            {
                float radd = n * 0.01745329f;

                this.mVertexList.Add(new Vector3(this.mHoleRadius * Mathf.Cos(radd), this.mHoleRadius * Mathf.Sin(radd), 0f));
                n += spanRadius;
            }
            // The outer frame reaches 500 units past each screen edge, so its corners lie well
            // outside the visible area.
            this.mScreenBounds.Add(new Vector3(-this.mWidth / 2 - borderWidth, this.mHeight / 2 + borderWidth, 0));
            this.mScreenBounds.Add(new Vector3(this.mWidth / 2 + borderWidth, this.mHeight / 2 + borderWidth, 0));
            this.mScreenBounds.Add(new Vector3(this.mWidth / 2 + borderWidth, -this.mHeight / 2 - borderWidth, 0));
            this.mScreenBounds.Add(new Vector3(-this.mWidth / 2 - borderWidth, -this.mHeight / 2 - borderWidth, 0));
        }

        /// <summary>
        /// Closes the ring between the outer corners (0 to 3) and the circle points (from 4) with
        /// triangle fans. Each corner fans over span consecutive circle edges, and one triangle
        /// joins it to the next corner. With 60 points span is 14: corner 1 covers points 4 to 18
        /// (0° to 84°), corner 0 covers 18 to 32, corner 3 covers 32 to 46 and corner 2 covers 46
        /// to 60. The last two triangles join corner 2 back to point 4 and to corner 1.
        /// </summary>
        private void CreateCircleIndecis(List<int> indicesList, int span)
        {
            for (int i = 4; i < 4 + span; i++)
            {
                indicesList.Add(1);
                indicesList.Add(i);
                indicesList.Add(i + 1);
            }
            indicesList.Add(1);
            indicesList.Add(4 + span);
            indicesList.Add(0);
            for (int i = 4 + span; i < 4 + span * 2; i++)
            {
                indicesList.Add(0);
                indicesList.Add(i);
                indicesList.Add(i + 1);
            }
            indicesList.Add(0);
            indicesList.Add(4 + span * 2);
            indicesList.Add(3);
            for (int i = 4 + span * 2; i < 4 + span * 3; i++)
            {
                indicesList.Add(3);
                indicesList.Add(i);
                indicesList.Add(i + 1);
            }
            indicesList.Add(3);
            indicesList.Add(4 + span * 3);
            indicesList.Add(2);
            for (int i = 4 + span * 3; i < 4 + span * 4; i++)
            {
                indicesList.Add(2);
                indicesList.Add(i);
                indicesList.Add(i + 1);
            }
            indicesList.Add(2);
            indicesList.Add(4 + span * 4);
            indicesList.Add(4);
            indicesList.Add(2);
            indicesList.Add(4);
            indicesList.Add(1);
        }

        private void RefrashCircleVertex()
        {
            // Works on a copy, so the stored points stay centered on the origin and can be moved
            // again on the next call.
            List<Vector3> newVertex = new List<Vector3>(this.mVertexList);
            for (int i = 0; i < newVertex.Count; i++)
            {
                newVertex[i] += this.mTargetCenter;
            }
            List<Vector3> list = new List<Vector3>();
            // The corners go first so they take indices 0 to 3, as CreateCircleIndecis expects.
            list.AddRange(this.mScreenBounds);
            list.AddRange(newVertex);
            this.mMaskMeshInstance.SetVertices(list);
            if (this.style != this.oldStyle)
            {
                List<int> indicesList = new List<int>();
                // Circle point count minus 4, divided by 4; 60 points give 14.
                int span = (int)((float)(this.mVertexList.Count - 4) / 4f);
                CreateCircleIndecis(indicesList, span);
                mMaskMeshInstance.SetIndices(indicesList.ToArray(), MeshTopology.Triangles, 0);
            }
        }

        /// <summary>
        /// With isNeedCreateBounds set to false, the outer frame from the last full build is kept
        /// and only the four inner corners are recomputed.
        /// </summary>
        private void CreateRectVertex(bool isNeedCreateBounds = true)
        {
            this.mVertexList.Clear();
            if (isNeedCreateBounds)
            {
                this.mScreenBounds.Clear();
            }

            float widthOffset = 0f;
            float heightOffset = 0f;
            float widthModification = 0f;
            float heightModification = 0f;
            // box_modification enlarges the hole, split evenly between both sides: [20, 10] widens
            // it by 10 on the left and right and by 5 on top and bottom. box_offset then shifts
            // the whole hole. Each value is truncated to int, and an array whose length is not 2
            // is ignored.
            if (mCfg != null && mCfg.box_modification != null && mCfg.box_modification.Length == 2)
            {
                widthModification += (int)mCfg.box_modification[0];
                heightModification += (int)mCfg.box_modification[1];
            }
            if (mCfg != null && mCfg.box_offset != null && mCfg.box_offset.Length == 2)
            {
                widthOffset += (int)mCfg.box_offset[0];
                heightOffset += (int)mCfg.box_offset[1];
            }

            float halfWidthModification = widthModification / 2f;
            float halfHeightModification = heightModification / 2f;
            float halfPassableWidth = 500f;//大屏 
            // Inner corners in the order left-top, left-bottom, right-bottom, right-top; after the
            // four frame corners they become vertices 4 to 7.
            this.mVertexList.Add(new Vector3(this.mTargetLeft.x - halfWidthModification + widthOffset, this.mTargetTop.y + halfHeightModification + heightOffset, 0));
            this.mVertexList.Add(new Vector3(this.mTargetLeft.x - halfWidthModification + widthOffset, this.mTargetBottom.y - halfHeightModification + heightOffset, 0));
            this.mVertexList.Add(new Vector3(this.mTargetRight.x + halfWidthModification + widthOffset, this.mTargetBottom.y - halfHeightModification + heightOffset, 0));
            this.mVertexList.Add(new Vector3(this.mTargetRight.x + halfWidthModification + widthOffset, this.mTargetTop.y + halfHeightModification + heightOffset, 0));
            if (isNeedCreateBounds)
            {
                this.mScreenBounds.Add(new Vector3(-this.mWidth / 2 - halfPassableWidth, this.mHeight / 2 + halfPassableWidth, 0));
                this.mScreenBounds.Add(new Vector3(this.mWidth / 2 + halfPassableWidth, this.mHeight / 2 + halfPassableWidth, 0));
                this.mScreenBounds.Add(new Vector3(this.mWidth / 2 + halfPassableWidth, -this.mHeight / 2 - halfPassableWidth, 0));
                this.mScreenBounds.Add(new Vector3(-this.mWidth / 2 - halfPassableWidth, -this.mHeight / 2 - halfPassableWidth, 0));
            }
        }

        /// <summary>
        /// Eight triangles, two per side, fill the band between frame corners 0 to 3 and hole
        /// corners 4 to 7, leaving the hole uncovered. The pairs cover the top, left, bottom and
        /// right sides in that order.
        /// </summary>
        private void CreateRectIndecis(List<int> indicesList)
        {
            indicesList.Clear();

            indicesList.Add(0);
            indicesList.Add(4);
            indicesList.Add(1);

            indicesList.Add(4);
            indicesList.Add(7);
            indicesList.Add(1);

            indicesList.Add(0);
            indicesList.Add(3);
            indicesList.Add(4);

            indicesList.Add(4);
            indicesList.Add(3);
            indicesList.Add(5);

            indicesList.Add(5);
            indicesList.Add(3);
            indicesList.Add(6);

            indicesList.Add(6);
            indicesList.Add(3);
            indicesList.Add(2);

            indicesList.Add(6);
            indicesList.Add(2);
            indicesList.Add(1);

            indicesList.Add(6);
            indicesList.Add(1);
            indicesList.Add(7);
        }

        private void RefrashRectVertex()
        {
            // Recomputes the inner corners from the current target and mCfg.
            CreateRectVertex(false);

            List<Vector3> newVertex = new List<Vector3>(this.mVertexList);
            List<Vector3> list = new List<Vector3>();
            list.AddRange(this.mScreenBounds);
            list.AddRange(newVertex);
            // On a style change the mesh is cleared first. This drops the old triangle indices,
            // which may name vertices beyond the new eight, before the smaller vertex list is set.
            if (this.style != this.oldStyle)
            {
                this.mMaskMeshInstance.Clear();
            }
            this.mMaskMeshInstance.SetVertices(list);

            if (this.style != this.oldStyle)
            {
                List<int> indicesList = new List<int>();
                CreateRectIndecis(indicesList);
                mMaskMeshInstance.SetIndices(indicesList.ToArray(), MeshTopology.Triangles, 0);
            }
        }
    }
}
