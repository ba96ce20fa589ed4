/*
 * Empty iOS platform variant that inherits all behavior from its base class.
 */
using UnityEngine;
using Prime31;
using Norvitia;

public class PlatformIOSBehavior : NorvitiaPlatformMonobehavior
{	
}
