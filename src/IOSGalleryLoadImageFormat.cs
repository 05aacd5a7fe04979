/*
 * Gallery image load format: PNG is 0 and JPEG is 1.
 */
using UnityEngine;

public enum IOSGalleryLoadImageFormat {
	PNG 				= 0,
	JPEG				= 1,
}
