using UnityEngine;
using Common.ResourcePath;
using GwData;
using Locale;
