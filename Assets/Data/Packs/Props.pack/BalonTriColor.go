# Ball (BasketBall is added when it is made)
.=BalonTriColor: Rigidbody, SphereCollider(radius=0.12), MeshFilter, MeshRenderer(sharedMaterials=BalonTriColor)
