# Ball (BasketBall is added when it is made)
.=BalonNormal: Rigidbody, SphereCollider(radius=0.12), MeshFilter, MeshRenderer(sharedMaterials=BalonNormal)
