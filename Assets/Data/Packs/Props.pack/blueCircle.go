.=blueCircle: MeshFilter, MeshRenderer(sharedMaterials=blueCircle)
