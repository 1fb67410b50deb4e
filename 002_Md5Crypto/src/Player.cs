/*
 * Holds movement settings for the object tagged Player; Start must run first to cache the
 * Transform and Rigidbody that Rotate uses, and Move is left empty for subclasses.
 */
using UnityEngine;

public class Player {
    [HideInInspector] public Rigidbody rigidbody;
    [HideInInspector] public Transform transform;
    public float movementSpeed = 10f;
    public float rotationSpeed = 10f;
    [HideInInspector] public float rotationDirection = 0f;

    public Player() { } //boş construcutor lazım. bunu extend eden scriptlere ctor oluşturulunca çalışmıyor. bu nedenle kullanıldı.
    public void Start() {
        transform = GameObject.FindWithTag("Player").transform;
        rigidbody = transform.GetComponent<Rigidbody>();
    }

    public virtual void Move() {
        
    }

    public virtual void Rotate() {
        if (rotationDirection != 0) {
            // Scaling by Time.deltaTime makes the turn rate per second: direction -1 and speed 10
            // give -10 degrees per second about Y.
            rigidbody.MoveRotation(rigidbody.rotation * Quaternion.Euler(new Vector3(0f, rotationDirection * rotationSpeed * Time.deltaTime, 0f)));
        }
    }
}
