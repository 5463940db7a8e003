/*
 * Receives a chosen photo path and hands it to RoleHeadPicManager to upload as the head picture.
 */
using Friends;
using UnityEngine;
using Common;

public class NotifyInteraction : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void NotifyChoosedPhoto(string path)
	{
		Singleton<RoleHeadPicManager>.Instance.UploadHeadPic(path);
	}
}
