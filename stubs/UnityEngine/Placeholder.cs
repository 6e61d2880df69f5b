namespace UnityEngine { }
namespace UnityEngine.UI { }
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.EventSystems { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.Analytics { }
namespace UnityEngine.Advertisements { }
