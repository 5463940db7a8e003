using Common;
using UnityEngine;

namespace Database
{
} // Database
