/*
 * A map object that adds nothing to MapObject's press handling.
 */
using UnityEngine;
using ClientCore;

public class MapCharactorObject : MapObject {
}
