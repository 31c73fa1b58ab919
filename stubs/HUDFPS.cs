// Stand-in for HUDFPS, the community frame-rate display: it keeps where it would draw.
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public Rect startRect;
}
