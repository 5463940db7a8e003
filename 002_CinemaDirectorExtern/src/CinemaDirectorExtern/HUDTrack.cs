using System.Collections.Generic;
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    /// <summary>
    /// A track that shows a speech bubble and an expression over its actor; the HUD object (this
    /// track's bubble label and expression sprite) follows the actor.
    /// </summary>
    public class HUDTrack : TimelineTrack
    {
        public UILabel bubbleLabel;
        public UISprite expressionSprite;
        public Vector3 offset = new Vector3(0f, 2f, 0f);

        private GameObject actor;

        public GameObject Actor
        {
            get { return actor; }
            set { actor = value; }
        }

        /// <summary>
        /// An empty text hides the bubble.
        /// </summary>
        public void SetBubble(string content)
        {
            if (bubbleLabel == null)
            {
                return;
            }
            bubbleLabel.text = content;
            bubbleLabel.gameObject.SetActive(!string.IsNullOrEmpty(content));
        }

        /// <summary>
        /// Shows the first sprite of the expression (a BubbleExpression row); 0 hides it.
        /// </summary>
        public void SetExpression(int expressionID)
        {
            if (expressionSprite == null)
            {
                return;
            }
            List<string> names = null;
            if (expressionID != 0 && ExMethodRegForCinema._GetPlizNames != null)
            {
                names = ExMethodRegForCinema._GetPlizNames(expressionID);
            }
            bool show = names != null && names.Count > 0;
            if (show)
            {
                expressionSprite.spriteName = names[0];
            }
            expressionSprite.gameObject.SetActive(show);
        }

        private void LateUpdate()
        {
            if (actor != null)
            {
                transform.position = actor.transform.position + offset;
            }
        }
    }
}
