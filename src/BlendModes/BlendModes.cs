/*
 * Two enums: one picks how a blend effect renders, the other which kind of default object it
 * targets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlendModes
{
	public enum RenderMode {
		Grab,
		UnifiedGrab,
		Framebuffer
    }

	public enum ObjectType {
		Unknown,
		UIDefault,
		UIDefaultFont,
        SpriteDefault,
        MeshDefault,
        ParticleDefault,
    }

}
