/**
 * For when the NPC is sedentary
 */

public class NormalNPC : NPCBehaviour
{
}
