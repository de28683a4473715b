/*
 * Declares shared contracts and plain data: interfaces for objects that take damage or can be
 * interacted with, structs carrying input values, and a record of one collision contact.
 */
using UnityEngine;

public interface IDamageable
{
    void TakeDamage(int damage, bool knockback);
}
public interface IInteractable
{
    void Interact();
}

public struct Pi
{
    public Vector3 MoveInput;
    public Vector2 MouseInput;
    public bool JumpInput;
}

public struct PlayerInput
{
	public Vector3 MoveInput;
}

public struct SuperCollision
{
	public CollisionSphere collisionSphere;
	public SuperCollisionType superCollisionType;
	public GameObject gameObject;
	public Vector3 point;
	public Vector3 normal;
}
