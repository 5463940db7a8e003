using GwGameData;
using UnityEngine;
