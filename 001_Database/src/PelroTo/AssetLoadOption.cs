/*
 * Chooses whether a prefab is instantiated, only loaded, or loaded asynchronously.
 */
namespace PelroTo
{
    public enum AssetLoadOption
    {
		InstantiatePrefab,      //实例化预设		
		LoadPrefabOnly,         //只加载资源
        AsyncLoadPrefabOnly,    //只异步加载资源
    }
}
