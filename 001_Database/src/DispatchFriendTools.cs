using UnityEngine;
using Locale;
