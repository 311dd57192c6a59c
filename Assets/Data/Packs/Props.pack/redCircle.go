.=redCircle: MeshFilter, MeshRenderer(sharedMaterials=redCircle)
