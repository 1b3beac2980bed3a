using UnityEngine;

/// <summary>Camera holder that eases toward its target, keeping the offset the scene gave it.</summary>
public class DampedFollower : MonoBehaviour {
    public Transform target;
    [SerializeField] float damping = 5f;
    Vector3 offset;

    void Start() {
        offset = transform.position - target.position;
    }

    void Update() {
        var goal = target.position + offset;
        transform.position += (goal - transform.position) * Mathf.Clamp01(damping * Time.deltaTime);
    }

    public void OnReset() {
        transform.position = target.position + offset;
    }
}
