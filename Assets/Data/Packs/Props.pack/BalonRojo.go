# Ball (BasketBall is added when it is made)
.=BalonRojo: Rigidbody, SphereCollider(radius=0.12), MeshFilter, MeshRenderer(sharedMaterials=BalonRojo)
