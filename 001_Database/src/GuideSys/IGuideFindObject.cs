/*
 * Resolves a string argument to a Transform for a guide to target.
 */
using UnityEngine;
namespace GuideSys
{
	public interface IGuideFindObject
	{
		Transform GetGuideObject(string argc);
	}
}
