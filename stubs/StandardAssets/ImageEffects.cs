// Stand-in for the Standard Assets (Pro) image effects that CustomGraphics switches off: they only render, so they do nothing here.
using UnityEngine;

public class FastBloom : MonoBehaviour { }

public class Bloom : MonoBehaviour { }

public class DepthOfField34 : MonoBehaviour { }

public class BloomAndLensFlares : MonoBehaviour { }

public class DepthOfFieldScatter : MonoBehaviour { }
