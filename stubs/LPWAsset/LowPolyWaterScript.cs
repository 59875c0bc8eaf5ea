// Stand-in for the third-party Low Poly Water asset (LPWAsset.LowPolyWaterScript): only its material. Not the asset's code.
using UnityEngine;

namespace LPWAsset
{
    public class LowPolyWaterScript : MonoBehaviour
    {
        public Material material = new Material();
    }
}
